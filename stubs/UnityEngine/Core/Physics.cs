// Stand-in for the Unity engine's physics: box colliders as axis-aligned boxes (from the object's world
// position and world scale; rotation is ignored), rigidbodies that only move by their velocity (no
// gravity), raycasts against the boxes, and the trigger/collision messages of overlapping boxes, sent by
// Engine each fixed step (see Engine.PhysicsStep).
using System;

namespace UnityEngine
{
	public enum ForceMode { Impulse = 1 }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>The world-space box; a plain Collider is a point at the object's position.</summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		/// <summary>The Rigidbody on this object or the nearest ancestor that has one.</summary>
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>Centre at position + lossyScale * center, size * |lossyScale| (component-wise).</summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 absScale = new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z));
				return new Bounds(transform.position + Vector3.Scale(scale, center), Vector3.Scale(size, absScale));
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; } = Vector3.zero;
		public float mass { get; set; } = 1f;

		public void MovePosition(Vector3 position) { transform.position = position; }

		/// <summary>An impulse (the one mode here): the velocity changes by force / mass.</summary>
		public void AddForce(Vector3 force, ForceMode mode) { velocity += force / mass; }
	}

	public struct Ray
	{
		private Vector3 originField;
		private Vector3 directionField;

		public Ray(Vector3 origin, Vector3 direction)
		{
			originField = origin;
			directionField = direction.normalized;
		}

		public Vector3 origin { get { return originField; } set { originField = value; } }
		public Vector3 direction { get { return directionField; } set { directionField = value.normalized; } }

		public override string ToString() => "Origin: " + originField + ", Dir: " + directionField;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	/// <summary>What a collider touched: the other collider, and its rigidbody's object when it has one.</summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
	}

	public struct Bounds
	{
		private Vector3 centerField;
		private Vector3 extentsField;

		public Bounds(Vector3 center, Vector3 size)
		{
			centerField = center;
			extentsField = size * 0.5f;
		}

		public Vector3 center { get { return centerField; } set { centerField = value; } }
		public Vector3 size { get { return extentsField * 2f; } set { extentsField = value * 0.5f; } }
		public Vector3 min => centerField - extentsField;
		public Vector3 max => centerField + extentsField;

		/// <summary>True when the boxes share some volume (touching faces do not count).</summary>
		internal bool Overlaps(Bounds other)
		{
			Vector3 aMin = min, aMax = max, bMin = other.min, bMax = other.max;
			return aMin.x < bMax.x && aMax.x > bMin.x && aMin.y < bMax.y && aMax.y > bMin.y && aMin.z < bMax.z && aMax.z > bMin.z;
		}

		/// <summary>Distance along the ray to the box, or -1 when the ray misses it within maxDistance or
		/// starts inside it (as the engine's raycasts, which don't hit a collider from within).</summary>
		internal float RayDistance(Vector3 origin, Vector3 direction, float maxDistance)
		{
			Vector3 lo = min, hi = max;
			float tMin = float.NegativeInfinity, tMax = maxDistance;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = origin[axis], d = direction[axis];
				if (Math.Abs(d) < 1e-12f)
				{
					if (o < lo[axis] || o > hi[axis])
						return -1f;
					continue;
				}
				float t1 = (lo[axis] - o) / d, t2 = (hi[axis] - o) / d;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > tMin)
					tMin = t1;
				if (t2 < tMax)
					tMax = t2;
				if (tMin > tMax)
					return -1f;
			}
			return tMin < 0f ? -1f : tMin;
		}

		public override string ToString() => "Center: " + centerField + ", Extents: " + extentsField;
	}

	public static class Physics
	{
		public const int AllLayers = ~0;

		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = AllLayers)
			=> Raycast(ray.origin, ray.direction, out RaycastHit _, maxDistance, layerMask);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = AllLayers)
			=> Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

		/// <summary>The nearest hit against enabled colliders on active objects whose layer is in the mask
		/// (triggers included); a box the ray starts inside is not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = AllLayers)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude == 0f)
				return false;
			Collider nearest = null;
			float nearestDistance = float.PositiveInfinity;
			foreach (Collider c in Engine.colliders)
			{
				if (!Engine.IsLive(c) || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float d = c.bounds.RayDistance(origin, dir, maxDistance);
				if (d >= 0f && d < nearestDistance)
				{
					nearest = c;
					nearestDistance = d;
				}
			}
			if (nearest == null)
				return false;
			hitInfo = new RaycastHit
			{
				collider = nearest,
				point = origin + dir * nearestDistance
			};
			return true;
		}
	}
}
