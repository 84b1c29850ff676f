// Stand-in for the Unity engine's message lookup: the methods a script class declares by name (any
// visibility, base classes included, most derived first), found once per class and kept.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class ScriptInfo
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, ScriptInfo> cache = new Dictionary<Type, ScriptInfo>();

		private readonly Type type;
		private readonly Dictionary<string, Methods> byName = new Dictionary<string, Methods>();

		public readonly MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnDestroy;

		public static ScriptInfo For(Type type)
		{
			if (!cache.TryGetValue(type, out ScriptInfo info))
				cache[type] = info = new ScriptInfo(type);
			return info;
		}

		private ScriptInfo(Type type)
		{
			this.type = type;
			Awake = Parameterless("Awake");
			OnEnable = Parameterless("OnEnable");
			OnDisable = Parameterless("OnDisable");
			Start = Parameterless("Start");
			Update = Parameterless("Update");
			LateUpdate = Parameterless("LateUpdate");
			FixedUpdate = Parameterless("FixedUpdate");
			OnDestroy = Parameterless("OnDestroy");
		}

		// The methods of one name: the parameterless one and the one-parameter ones (with their parameter).
		private sealed class Methods
		{
			public MethodInfo parameterless;
			public readonly List<MethodInfo> oneParameter = new List<MethodInfo>();
			public readonly List<ParameterInfo> parameters = new List<ParameterInfo>();
		}

		/// <summary>The script's methods of that name, from the class itself up to (not including) MonoBehaviour.</summary>
		private Methods Named(string name)
		{
			if (byName.TryGetValue(name, out Methods found))
				return found;
			Methods methods = new Methods();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && methods.parameterless == null)
						methods.parameterless = m;
					else if (ps.Length == 1)
					{
						methods.oneParameter.Add(m);
						methods.parameters.Add(ps[0]);
					}
				}
			}
			return byName[name] = methods;
		}

		public MethodInfo Parameterless(string name) => Named(name).parameterless;

		/// <summary>The method a message of that name goes to, and its arguments: the one-parameter form when
		/// the value fits it, else the parameterless form, else the one-parameter form with the parameter's
		/// default (when no value was given). False when the script has no such method.</summary>
		public bool Receiver(string name, object value, out MethodInfo method, out object[] args)
		{
			Methods methods = Named(name);
			method = null;
			args = null;
			if (value != null)
			{
				for (int i = 0; i < methods.oneParameter.Count; i++)
				{
					if (methods.parameters[i].ParameterType.IsInstanceOfType(value))
					{
						method = methods.oneParameter[i];
						args = new[] { value };
						return true;
					}
				}
			}
			if (methods.parameterless != null)
			{
				method = methods.parameterless;
				return true;
			}
			if (value == null && methods.oneParameter.Count > 0)
			{
				method = methods.oneParameter[0];
				args = new[] { DefaultArgument(methods.parameters[0]) };
				return true;
			}
			return false;
		}

		private static object DefaultArgument(ParameterInfo p)
		{
			if (p.HasDefaultValue)
				return p.DefaultValue;
			return p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
		}
	}
}
