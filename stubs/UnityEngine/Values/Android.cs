// Stand-in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy):
// only so the Android-only branches compile; the platform is never Android here, and every member throws.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected AndroidJavaObject() { throw AndroidOnly(); }

		public void Call(string methodName, params object[] args) { throw AndroidOnly(); }
		public T Get<T>(string fieldName) { throw AndroidOnly(); }
		public T GetStatic<T>(string fieldName) { throw AndroidOnly(); }

		internal static NotSupportedException AndroidOnly() => new NotSupportedException("Android only");
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { throw AndroidOnly(); }
	}

	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface) { throw AndroidJavaObject.AndroidOnly(); }
	}
}
