// Stand-in for the Unity engine's MonoBehaviour: the base of the game's scripts. The engine calls their
// messages (Awake, OnEnable, Start, Update...) by name; Invoke/InvokeRepeating run methods by name on
// scaled time; coroutines step once per frame after Update (see Engine for the frame order).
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
		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);

		/// <summary>Calls the method after time scaled seconds, then every repeatRate seconds.</summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

		public void CancelInvoke() => Engine.CancelInvokes(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);
		public bool IsInvoking() => Engine.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

		/// <summary>Runs the routine up to its first yield now, then resumes it as its yields say.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

		/// <summary>Starts the coroutine method of that name (any visibility), passing value when it takes one.</summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			IEnumerator routine = Engine.CallCoroutineMethod(this, methodName, value);
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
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

	/// <summary>Resumes a coroutine after the next fixed physics step.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>A running coroutine; yielding one waits until it has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Coroutine }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		internal Wait wait;
		internal int resumeFrame;
		internal double resumeTime;
		internal Coroutine waitingFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}
	}
}
