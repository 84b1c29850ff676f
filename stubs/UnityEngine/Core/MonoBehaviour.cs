// Stand-in for the Unity engine's MonoBehaviour: the base of the game's scripts. The engine calls their
// messages (Awake, OnEnable, Start, Update...) by name; Invoke runs methods by name on scaled time;
// coroutines step once per frame after Update (see Engine for the frame order).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Lifecycle state kept by the engine.
		internal bool awoken;
		internal bool started;
		internal bool enableSent;
		private ScriptInfo scriptInfo;

		internal ScriptInfo info => scriptInfo ?? (scriptInfo = ScriptInfo.For(GetType()));

		public static void print(object message) => Debug.Log(message);

		/// <summary>Calls the parameterless method of that name after time scaled seconds.</summary>
		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);

		public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);

		/// <summary>Runs the routine up to its first yield now, then resumes it as its yields say.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		/// <summary>Starts the coroutine method of that name (any visibility), passing value when it takes one.</summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			IEnumerator routine = Engine.CallCoroutineMethod(this, methodName, value);
			return routine == null ? null : Engine.StartCoroutine(this, routine);
		}
	}

	public class YieldInstruction { }

	/// <summary>Resumes a coroutine once that many scaled seconds have passed (at the earliest next frame).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Resumes a coroutine at the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running coroutine; yielding one waits until it has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Coroutine }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal Wait wait;
		internal int resumeFrame;
		internal double resumeTime;
		internal Coroutine waitingFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}
}
