// Stand-in for the Unity engine's Component and Behaviour: a component lives on one GameObject and shares
// its name, tag and transform; a Behaviour can be enabled or disabled (a script gets OnEnable/OnDisable).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go?.transform;

		public override string name
		{
			get { return go != null ? go.name : base.name; }
			set { if (go != null) go.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		/// <summary>For a script on an active object, turning it on calls OnEnable and off calls OnDisable.</summary>
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value)
					return;
				enabledField = value;
				if (this is MonoBehaviour mb)
					Engine.Sync(mb);
			}
		}

		public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;
	}
}
