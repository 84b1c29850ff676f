// Stand-in for the Unity engine's legacy Animation (with AnimationState, AnimationClip, WrapMode) and the
// Animator: nothing moves; which clip plays, its speed and time, and the Animator's parameters are values.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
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
		public bool enabled { get; set; }
	}

	public class Animation : Behaviour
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
					stateList = stateList.ConvertAll(s => new AnimationState { name = s.name, clip = s.clip });
				}
				return stateList;
			}
		}

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		/// <summary>The name of the clip Play started last (null before any).</summary>
		public string lastPlayed { get; private set; }

		/// <summary>The state of that clip; one (with a default clip) is made if the clip was never added.</summary>
		public AnimationState this[string name] => State(name, null);

		// The state of that name, made with the clip (or a default clip of that name) when there is none.
		private AnimationState State(string name, AnimationClip clip)
		{
			AnimationState s = states.Find(st => st.name == name);
			if (s == null)
			{
				s = new AnimationState { name = name, clip = clip ?? new AnimationClip { name = name } };
				states.Add(s);
			}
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
			AnimationState played = State(animation, defaultClip);
			foreach (AnimationState s in states)
			{
				s.enabled = s == played;
			}
			lastPlayed = animation;
			return true;
		}

		public bool isPlaying => states.Exists(s => s.enabled);
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, int> intParams;
		private int paramsOwner;

		// The parameters start at their defaults, also in a copy made by Instantiate.
		private void Own()
		{
			if (paramsOwner == GetInstanceID())
				return;
			paramsOwner = GetInstanceID();
			intParams = new Dictionary<string, int>();
		}

		private Dictionary<string, int> ints { get { Own(); return intParams; } }

		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
	}
}
