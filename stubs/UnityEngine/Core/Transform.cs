// Stand-in for the Unity engine's Transform: the hierarchy (parent, ordered children) and position, scale
// and rotation. A child's world position is its parent's position plus the parent's world scale times its
// localPosition (component-wise; rotation does not turn children). Rotations are kept as values: Euler
// angles stay as they were set, and world rotation is the parents' rotations times the local one.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		private Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		private Vector3 localPositionField = Vector3.zero;
		private Vector3 localScaleField = Vector3.one;
		private Vector3 localEulerField = Vector3.zero;
		private Quaternion localRotationField = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition
		{
			get { return localPositionField; }
			set { localPositionField = value; }
		}

		public Vector3 position
		{
			get { return parentField == null ? localPositionField : parentField.position + Vector3.Scale(parentField.lossyScale, localPositionField); }
			set { localPositionField = parentField == null ? value : Divide(value - parentField.position, parentField.lossyScale, localPositionField); }
		}

		public Vector3 localScale
		{
			get { return localScaleField; }
			set { localScaleField = value; }
		}

		public Vector3 lossyScale => parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField);

		public Vector3 localEulerAngles
		{
			get { return localEulerField; }
			set { localEulerField = value; localRotationField = Quaternion.Euler(value); }
		}

		public Quaternion localRotation
		{
			get { return localRotationField; }
			set { localRotationField = value; localEulerField = value.eulerAngles; }
		}

		public Quaternion rotation
		{
			get { return ParentsUnrotated() ? localRotationField : parentField.rotation * localRotationField; }
			set { localRotation = ParentsUnrotated() ? value : Inverse(parentField.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return ParentsUnrotated() ? localEulerField : rotation.eulerAngles; }
			set
			{
				if (ParentsUnrotated())
					localEulerAngles = value;
				else
					rotation = Quaternion.Euler(value);
			}
		}

		/// <summary>Setting up stores the rotation that turns world up onto the value.</summary>
		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = FromToRotation(Vector3.up, value); }
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude < 1e-12f)
				return;
			rotation = Quaternion.LookRotation(direction, worldUp);
		}

		public Transform parent
		{
			get { return parentField; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) => SetParent(p, true);

		/// <summary>Moves this transform under p (null: to the root), last among its siblings. With
		/// worldPositionStays the world position, scale and rotation are kept; otherwise the local values.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentField)
				return;
			if (p != null && p.IsChildOf(this))
			{
				Debug.LogError("Cannot make " + name + " a child of its own descendant " + p.name);
				return;
			}
			Vector3 worldPosition = position;
			Vector3 worldScale = lossyScale;
			bool wasUnrotated = ParentsUnrotated();
			Quaternion worldRotation = rotation;

			parentField?.children.Remove(this);
			parentField = p;
			p?.children.Add(this);

			if (worldPositionStays)
			{
				Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
				localScaleField = Divide(worldScale, parentScale, localScaleField);
				position = worldPosition;
				if (!(wasUnrotated && ParentsUnrotated()))
					rotation = worldRotation;
			}
			Engine.RefreshActive(gameObject);
		}

		/// <summary>Links a copied child under its copied parent, keeping the local values (for Instantiate).</summary>
		internal void SetParentRaw(Transform p)
		{
			parentField = p;
			p.children.Add(this);
		}

		internal void CopyLocalValues(Transform source)
		{
			localPositionField = source.localPositionField;
			localScaleField = source.localScaleField;
			localEulerField = source.localEulerField;
			localRotationField = source.localRotationField;
		}

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		/// <summary>The direct child of that name, or with "a/b" the child b of the child a; null if none.</summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) => Find(name);

		/// <summary>True when p is this transform or one of its ancestors.</summary>
		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentField)
				if (ReferenceEquals(t, p))
					return true;
			return false;
		}

		private bool ParentsUnrotated()
		{
			for (Transform t = parentField; t != null; t = t.parentField)
			{
				Quaternion q = t.localRotationField;
				if (q.x != 0f || q.y != 0f || q.z != 0f)
					return false;
			}
			return true;
		}

		// Component-wise a / b; where b is 0 the fallback's component is kept.
		private static Vector3 Divide(Vector3 a, Vector3 b, Vector3 fallback)
		{
			return new Vector3(
				b.x != 0f ? a.x / b.x : fallback.x,
				b.y != 0f ? a.y / b.y : fallback.y,
				b.z != 0f ? a.z / b.z : fallback.z);
		}

		private static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n > 0f ? new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n) : Quaternion.identity;
		}

		private static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			from = from.normalized;
			to = to.normalized;
			float d = Vector3.Dot(from, to);
			if (d > 0.999999f)
				return Quaternion.identity;
			if (d < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, from);
				if (axis.sqrMagnitude < 1e-6f)
					axis = Vector3.Cross(Vector3.forward, from);
				axis.Normalize();
				return new Quaternion(axis.x, axis.y, axis.z, 0f);
			}
			Vector3 c = Vector3.Cross(from, to);
			float w = 1f + d;
			float m = Mathf.Sqrt(c.sqrMagnitude + w * w);
			return new Quaternion(c.x / m, c.y / m, c.z / m, w / m);
		}
	}
}
