// Stand-in for the Unity engine's Object: the base of everything the engine owns. A destroyed object
// compares equal to null and is false as a bool (the engine's null rule); Destroy takes effect at the end
// of the frame (or after a delay), Instantiate deep-copies a hierarchy, FindObjectOfType searches the world.
using System;

namespace UnityEngine
{
	public class Object
	{
		private static int nextInstanceId;

		private int instanceId;
		private string objectName = "";
		internal bool destroyed;

		public Object()
		{
			instanceId = ++nextInstanceId;
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID() => instanceId;

		public override string ToString() => name;

		/// <summary>Removes the object at the end of the frame, or once t more scaled seconds have passed.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj == null)
				return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		/// <summary>The first object of that type (or a subtype) on an active GameObject; enabled is not required.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			if (typeof(GameObject).IsAssignableFrom(type))
			{
				foreach (GameObject go in Engine.objects)
					if (!go.destroyed && go.activeInHierarchy && type.IsInstanceOfType(go))
						return go;
				return null;
			}
			foreach (Component c in Engine.components)
				if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
					return c;
			return null;
		}

		/// <summary>A plain copy of an object that is not part of a hierarchy (a Material, a clip...).</summary>
		internal Object CloneLoose()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = ++nextInstanceId;
			copy.objectName = objectName + "(Clone)";
			return copy;
		}

		private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode() => instanceId;
	}
}
