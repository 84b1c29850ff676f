// Stand-in for the Unity engine's legacy Animation (with AnimationState, AnimationClip, WrapMode) and the
// Animator: nothing moves; which clip plays, its speed and time, and the Animator's parameters are values.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length => clip.length;
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> stateList = new List<AnimationState>();
		private int stateOwner;

		// The clip states of this component. A copy made by Instantiate starts with fresh states of the
		// same clips rather than sharing the original's.
		private List<AnimationState> states
		{
			get
			{
				if (stateOwner != GetInstanceID())
				{
					stateOwner = GetInstanceID();
					stateList = stateList.ConvertAll(s => new AnimationState { name = s.name, clip = s.clip, wrapMode = s.clip.wrapMode });
				}
				return stateList;
			}
		}

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		/// <summary>The name of the clip Play started last (null before any).</summary>
		public string lastPlayed { get; private set; }

		/// <summary>The state of that clip; one (with a default clip) is made if the clip was never added.</summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.Find(st => st.name == name);
				return s ?? AddState(new AnimationClip { name = name }, name);
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = states.Find(st => st.name == newName);
			if (s != null)
				s.clip = clip;
			else
				AddState(clip, newName);
		}

		private AnimationState AddState(AnimationClip clip, string name)
		{
			AnimationState s = new AnimationState { name = name, clip = clip, wrapMode = clip.wrapMode };
			states.Add(s);
			return s;
		}

		/// <summary>Plays the default clip; false when there is none.</summary>
		public bool Play()
		{
			if (clip == null)
				return false;
			return Play(clip.name ?? "", clip);
		}

		/// <summary>Plays that clip and stops the others (its time is kept, as the engine does).</summary>
		public bool Play(string animation) => Play(animation, null);

		private bool Play(string animation, AnimationClip defaultClip)
		{
			AnimationState played = states.Find(st => st.name == animation) ?? AddState(defaultClip ?? new AnimationClip { name = animation }, animation);
			foreach (AnimationState s in states)
			{
				s.enabled = s == played;
				s.weight = s == played ? 1f : 0f;
			}
			lastPlayed = animation;
			return true;
		}

		/// <summary>Stops every clip and rewinds it.</summary>
		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public bool isPlaying => states.Exists(s => s.enabled);
		public bool IsPlaying(string name) => states.Exists(s => s.enabled && s.name == name);

		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, int> intParams;
		private Dictionary<string, float> floatParams;
		private Dictionary<string, bool> boolParams;
		private int paramsOwner;

		// The parameters start at their defaults, also in a copy made by Instantiate.
		private void Own()
		{
			if (paramsOwner == GetInstanceID())
				return;
			paramsOwner = GetInstanceID();
			intParams = new Dictionary<string, int>();
			floatParams = new Dictionary<string, float>();
			boolParams = new Dictionary<string, bool>();
		}

		private Dictionary<string, int> ints { get { Own(); return intParams; } }
		private Dictionary<string, float> floats { get { Own(); return floatParams; } }
		private Dictionary<string, bool> bools { get { Own(); return boolParams; } }

		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
		/// <summary>Sets the trigger; with no state machine running here, it stays set (read with GetBool).</summary>
		public void SetTrigger(string name) { bools[name] = true; }
	}
}
