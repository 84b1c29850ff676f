// Stand-in for the Unity engine's Instantiate: copies a GameObject with its children and components.
// Fields that point at objects or components inside the copied hierarchy (also inside arrays and lists)
// point at the copies; other references are shared. Scripts get the fields the engine would save (public
// or [SerializeField]); the engine's own components get all their fields. The copies join the world and,
// once the scene is loaded, their scripts on active objects get Awake and OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");

			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceRoot == null)
				return original.CloneLoose();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sourceComponents = new List<Component>();
			GameObject copyRoot = CopyStructure(sourceRoot, null, map, sourceComponents);
			copyRoot.name = sourceRoot.name + "(Clone)";

			foreach (Component source in sourceComponents)
				CopyFields(source, (Component)map[source], map);

			Transform t = copyRoot.transform;
			t.position = position;
			t.rotation = rotation;

			Engine.SyncHierarchy(copyRoot);
			return original is GameObject ? copyRoot : map[original];
		}

		private static GameObject CopyStructure(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sourceComponents)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActiveSelfRaw(source.activeSelf);
			copy.transform.CopyLocalValues(source.transform);
			if (parent != null)
				copy.transform.SetParentRaw(parent);
			copy.activeInHierarchyField = source.activeSelf && (parent == null || parent.gameObject.activeInHierarchyField);
			map[source] = copy;
			map[source.transform] = copy.transform;

			foreach (Component c in source.components)
			{
				if (c is Transform)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
				sourceComponents.Add(c);
			}
			foreach (Transform child in source.transform.children)
				CopyStructure(child.gameObject, copy.transform, map, sourceComponents);
			return copy;
		}

		private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in FieldsToCopy(source.GetType()))
				f.SetValue(copy, Remap(f.GetValue(source), map));
			if (source is Behaviour b)
				((Behaviour)copy).enabledField = b.enabledField;
		}

		/// <summary>The fields below the engine's base classes: all of them for the engine's components,
		/// the saved ones (public or [SerializeField], not readonly or [NonSerialized]) for scripts.</summary>
		private static FieldInfo[] FieldsToCopy(Type type)
		{
			if (copiedFields.TryGetValue(type, out FieldInfo[] fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					bool saved = (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
					if (engineType || saved)
						list.Add(f);
				}
			}
			return copiedFields[type] = list.ToArray();
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			if (value is Object o)
				return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array array)
			{
				Array arrayCopy = (Array)array.Clone();
				if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
					for (int i = 0; i < arrayCopy.Length; i++)
						arrayCopy.SetValue(Remap(array.GetValue(i), map), i);
				return arrayCopy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList listCopy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					listCopy.Add(Remap(item, map));
				return listCopy;
			}
			return value;
		}
	}
}
