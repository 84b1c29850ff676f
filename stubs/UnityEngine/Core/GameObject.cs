// Stand-in for the Unity engine's GameObject: a named, tagged, layered object with a Transform and a list
// of components. Every new GameObject joins the world as an active root object. SetActive sends
// Awake/OnEnable/OnDisable to the hierarchy's scripts as the engine does (once the scene is loaded).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private readonly Transform transformComponent;
		private bool activeSelfField = true;
		internal bool activeInHierarchyField = true;

		public GameObject(string name)
		{
			this.name = name;
			transformComponent = new Transform();
			Attach(transformComponent);
			Engine.objects.Add(this);
		}

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform => transformComponent;

		public bool activeSelf => activeSelfField;
		public bool activeInHierarchy => activeInHierarchyField && !destroyed;

		public void SetActive(bool value)
		{
			if (activeSelfField == value)
				return;
			activeSelfField = value;
			Engine.RefreshActive(this);
		}

		/// <summary>Sets activeSelf without any messages; the cloner fixes the hierarchy flags itself.</summary>
		internal void SetActiveSelfRaw(bool value) { activeSelfField = value; }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>Adds the component (after the ones its RequireComponent attributes need); after the scene
		/// is loaded a script on an active object gets Awake and OnEnable at once.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
				return transform;
			foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				Type needed = req.m_Type0;
				if (needed != null && !needed.IsAbstract && GetComponent(needed) == null)
					AddComponent(needed);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is MonoBehaviour mb)
				Engine.Sync(mb);
			return c;
		}

		/// <summary>Puts the component on this object and registers it with the world, without messages.</summary>
		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			Engine.Register(c);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T t)
					found.Add(t);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>This object's and its descendants' components of that type, depth first; objects that are
		/// not active in the hierarchy are skipped unless includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			return found.ToArray();
		}

		private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (c is T t)
					found.Add(t);
			foreach (Transform child in go.transform.children)
				CollectInChildren(child.gameObject, includeInactive, found);
		}

		/// <summary>The first component of that type on this object or the nearest ancestor that has one.</summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		/// <summary>Calls the method of that name on every script of this object that has one (any visibility);
		/// the value is passed when the method takes a parameter.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!Engine.SendMessage(this, methodName, value))
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
