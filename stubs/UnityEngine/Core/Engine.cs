// Stand-in for the Unity engine's player loop: the world (objects and components), scene loading, and
// one frame at a time as the host asks. The host's handle is Reset, Load, Frame, Log, ExceptionCount and
// AllObjects. A frame: fixed steps of 0.02 s (FixedUpdate, rigidbody velocities, trigger/collision
// messages), pending Starts, Update, Invokes and coroutines, LateUpdate, then end of frame
// (WaitForEndOfFrame coroutines, then due Destroys). An exception in any script code the engine calls is
// printed as "Exception: ..." through Log and counted; the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		/// <summary>The engine's console; Debug.Log and reported exceptions go here.</summary>
		public static Action<string> Log = Console.WriteLine;

		/// <summary>How many exceptions scripts have thrown (and the engine caught) since Reset.</summary>
		public static int ExceptionCount { get; set; }

		/// <summary>The live GameObjects (a snapshot).</summary>
		public static IEnumerable<GameObject> AllObjects => objects.Where(o => !o.destroyed).ToList();

		private class InvokeTimer
		{
			public MonoBehaviour owner;
			public string methodName;
			public MethodInfo method;
			public double due;
			public bool cancelled;
		}

		private class PendingDestroy
		{
			public Object target;
			public double due;
		}

		private struct Contact
		{
			public Collider a, b;
			public bool trigger;
		}

		// A live collider as one physics step sees it.
		private struct Box
		{
			public Collider collider;
			public Bounds bounds;
			public Rigidbody body;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		private static readonly List<Rigidbody> rigidbodies = new List<Rigidbody>();
		private static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> lateUpdaters = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> fixedUpdaters = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		private static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		private static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
		// Kept between physics steps so that a step allocates nothing: the last step's contacts (swapped with
		// contacts each step), the live boxes, and the pairs that start or keep touching.
		private static Dictionary<long, Contact> previousContacts = new Dictionary<long, Contact>();
		private static readonly List<Box> boxes = new List<Box>();
		private static readonly List<Contact> entered = new List<Contact>();
		private static readonly List<Contact> stayed = new List<Contact>();

		private static bool loaded;
		private static bool inEndOfFrame;
		private static double fixedAccumulator;

		// Comparisons of scaled time allow for the rounding of summed frame times.
		private const double TimeEpsilon = 1e-5;

		/// <summary>A fresh world: no objects (old ones now compare equal to null), time 0, no input, no layer
		/// names but "Default", no opened URLs, a 1080x1920 screen, full volume, Random seeded 0, no exceptions
		/// counted, PlayerPrefs read again. The game's own statics are not touched.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
				go.destroyed = true;
			foreach (Component c in components)
				c.destroyed = true;
			objects.Clear();
			components.Clear();
			colliders.Clear();
			cameras.Clear();
			rigidbodies.Clear();
			updaters.Clear();
			lateUpdaters.Clear();
			fixedUpdaters.Clear();
			pendingStarts.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			contacts.Clear();
			previousContacts.Clear();
			loaded = false;
			inEndOfFrame = false;
			fixedAccumulator = 0;

			Time.Reset();
			Input.Reset();
			Screen.Reset();
			LayerMask.ClearNames();
			Application.openedUrls.Clear();
			AudioListener.volume = 1f;
			Random.InitState(0);
			ExceptionCount = 0;
			PlayerPrefs.Reload();
		}

		/// <summary>The scene is built: every script on an active object gets Awake then OnEnable, in the order
		/// the components were added. From now on, scripts added or activated get them at once.</summary>
		public static void Load()
		{
			loaded = true;
			Time.levelLoadTime = Time.timeValue;
			for (int i = 0; i < components.Count; i++)
				if (components[i] is MonoBehaviour mb)
					Sync(mb);
		}

		/// <summary>Plays one frame of FrameTime * Time.timeScale seconds (loading the scene first if needed).</summary>
		public static void Frame()
		{
			if (!loaded)
				Load();
			float dt = FrameTime * Time.timeScale;
			Time.frameCount++;
			Time.deltaTime = dt;
			Time.timeValue += dt;

			fixedAccumulator += dt;
			while (fixedAccumulator + TimeEpsilon >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				FixedStep();
			}

			RunPendingStarts();
			CallEach(updaters, s => s.Update);
			RunInvokes();
			RunCoroutines();
			CallEach(lateUpdaters, s => s.LateUpdate);

			inEndOfFrame = true;
			ResumeEndOfFrameCoroutines();
			inEndOfFrame = false;
			RunDestroys();
		}

		// ---- the world ----

		internal static void Register(Component c)
		{
			components.Add(c);
			if (c is Collider col)
				colliders.Add(col);
			else if (c is Rigidbody rb)
				rigidbodies.Add(rb);
			else if (c is Camera cam)
				cameras.Add(cam);
			if (c is MonoBehaviour mb)
			{
				ScriptInfo info = mb.info;
				if (info.Update != null)
					updaters.Add(mb);
				if (info.LateUpdate != null)
					lateUpdaters.Add(mb);
				if (info.FixedUpdate != null)
					fixedUpdaters.Add(mb);
				pendingStarts.Add(mb);
			}
		}

		/// <summary>Brings a script's messages in line with its state: Awake the first time its object is
		/// active (once loaded), then OnEnable when enabled on an active object, OnDisable when that ends.</summary>
		internal static void Sync(MonoBehaviour mb)
		{
			if (!loaded || mb.destroyed || mb.gameObject == null)
				return;
			ScriptInfo info = mb.info;
			if (!mb.awoken)
			{
				if (!mb.gameObject.activeInHierarchy)
					return;
				mb.awoken = true;
				Call(mb, info.Awake, null);
				if (mb.destroyed)
					return;
			}
			bool shouldBeEnabled = mb.enabledField && mb.gameObject.activeInHierarchy;
			if (shouldBeEnabled && !mb.enableSent)
			{
				mb.enableSent = true;
				Call(mb, info.OnEnable, null);
			}
			else if (!shouldBeEnabled && mb.enableSent)
			{
				mb.enableSent = false;
				Call(mb, info.OnDisable, null);
			}
		}

		/// <summary>Sync for the scripts of a new hierarchy (Instantiate), depth first.</summary>
		internal static void SyncHierarchy(GameObject root)
		{
			if (!loaded)
				return;
			foreach (Component c in root.components.ToArray())
				if (c is MonoBehaviour mb)
					Sync(mb);
			foreach (Transform child in root.transform.children.ToArray())
				SyncHierarchy(child.gameObject);
		}

		/// <summary>After activeSelf or the parent of go changed: updates activeInHierarchy below go, then
		/// sends the scripts whose object turned on or off their Awake/OnEnable/OnDisable; scripts of objects
		/// turned off lose their coroutines.</summary>
		internal static void RefreshActive(GameObject go)
		{
			List<GameObject> changed = new List<GameObject>();
			UpdateActiveFlags(go, changed);
			if (!loaded)
				return;
			foreach (GameObject g in changed)
			{
				foreach (Component c in g.components.ToArray())
				{
					if (c is MonoBehaviour mb)
					{
						Sync(mb);
						if (!g.activeInHierarchy)
							StopCoroutines(mb);
					}
				}
			}
		}

		private static void UpdateActiveFlags(GameObject go, List<GameObject> changed)
		{
			Transform parent = go.transform.parent;
			bool now = go.activeSelf && (parent == null || parent.gameObject.activeInHierarchyField);
			if (now == go.activeInHierarchyField)
				return;
			go.activeInHierarchyField = now;
			changed.Add(go);
			foreach (Transform child in go.transform.children)
				UpdateActiveFlags(child.gameObject, changed);
		}

		// ---- calling scripts ----

		private static void Report(Exception e)
		{
			if (e is TargetInvocationException tie && tie.InnerException != null)
				e = tie.InnerException;
			ExceptionCount++;
			Log?.Invoke("Exception: " + e);
		}

		/// <summary>Calls a script method, catching and reporting what it throws. Returns its result.</summary>
		private static object Call(object target, MethodInfo method, object[] args)
		{
			if (method == null)
				return null;
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Report(e);
				return null;
			}
		}

		private static void CallEach(List<MonoBehaviour> list, Func<ScriptInfo, MethodInfo> message)
		{
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour mb = list[i];
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
					Call(mb, message(mb.info), null);
			}
		}

		/// <summary>Delivers a message to every script on go that has the method; false when none has.</summary>
		internal static bool SendMessage(GameObject go, string methodName, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed && mb.info.Receiver(methodName, value, out MethodInfo method, out object[] args))
				{
					received = true;
					Call(mb, method, args);
				}
			}
			return received;
		}

		private static void RunPendingStarts()
		{
			for (int i = 0; i < pendingStarts.Count; i++)
			{
				MonoBehaviour mb = pendingStarts[i];
				if (mb.started || mb.destroyed || !mb.awoken || !mb.isActiveAndEnabled)
					continue;
				mb.started = true;
				Call(mb, mb.info.Start, null);
			}
			pendingStarts.RemoveAll(mb => mb.started || mb.destroyed);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
		{
			MethodInfo method = owner.info.Parameterless(methodName);
			if (method == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			invokes.Add(new InvokeTimer
			{
				owner = owner,
				methodName = methodName,
				method = method,
				due = Time.timeValue + delay
			});
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeTimer inv in invokes)
				if (inv.owner == owner && (methodName == null || inv.methodName == methodName))
					inv.cancelled = true;
		}

		/// <summary>Calls the invokes that are due, earliest first (also on inactive objects; not on destroyed ones).</summary>
		private static void RunInvokes()
		{
			if (invokes.Count == 0)
				return;
			double now = Time.timeValue + TimeEpsilon;
			if (!invokes.Exists(inv => !inv.cancelled && inv.due <= now))
				return;
			List<InvokeTimer> due = invokes.Where(inv => !inv.cancelled && inv.due <= now).OrderBy(inv => inv.due).ToList();
			foreach (InvokeTimer inv in due)
			{
				if (inv.cancelled || inv.owner.destroyed)
					continue;
				inv.cancelled = true;
				Call(inv.owner, inv.method, null);
			}
			invokes.RemoveAll(inv => inv.cancelled || inv.owner.destroyed);
		}

		// ---- coroutines ----

		internal static IEnumerator CallCoroutineMethod(MonoBehaviour owner, string methodName, object value)
		{
			if (!owner.info.Receiver(methodName, value, out MethodInfo method, out object[] args) || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Call(owner, method, args) as IEnumerator;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				throw new ArgumentNullException(nameof(routine));
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner)
					co.done = true;
		}

		/// <summary>Runs the coroutine to its next yield and notes when to resume it.</summary>
		private static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				co.done = true;
				Report(e);
				return;
			}
			object yielded = co.routine.Current;
			co.resumeFrame = Time.frameCount + 1;
			switch (yielded)
			{
				case WaitForSeconds w:
					co.wait = Coroutine.Wait.Seconds;
					co.resumeTime = Time.timeValue + w.seconds;
					break;
				case WaitForEndOfFrame _:
					co.wait = Coroutine.Wait.EndOfFrame;
					co.resumeFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
					break;
				case Coroutine other:
					co.wait = Coroutine.Wait.Coroutine;
					co.waitingFor = other;
					break;
				default:
					co.wait = Coroutine.Wait.NextFrame;
					break;
			}
		}

		private static bool Ready(Coroutine co)
		{
			if (co.done || co.owner.destroyed)
				return false;
			switch (co.wait)
			{
				case Coroutine.Wait.NextFrame:
					return Time.frameCount >= co.resumeFrame;
				case Coroutine.Wait.Seconds:
					return Time.frameCount >= co.resumeFrame && Time.timeValue + TimeEpsilon >= co.resumeTime;
				case Coroutine.Wait.Coroutine:
					return co.waitingFor.done && Time.frameCount >= co.resumeFrame;
				default:
					return false;
			}
		}

		private static void RunCoroutines()
		{
			int count = coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine co = coroutines[i];
				if (Ready(co))
					Step(co);
			}
			coroutines.RemoveAll(co => co.done || co.owner.destroyed);
		}

		private static void ResumeEndOfFrameCoroutines()
		{
			int count = coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine co = coroutines[i];
				if (!co.done && !co.owner.destroyed && co.wait == Coroutine.Wait.EndOfFrame && Time.frameCount >= co.resumeFrame)
					Step(co);
			}
			coroutines.RemoveAll(co => co.done || co.owner.destroyed);
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object target, float delay)
		{
			foreach (PendingDestroy p in pendingDestroys)
			{
				if (ReferenceEquals(p.target, target))
				{
					p.due = Math.Min(p.due, Time.timeValue + delay);
					return;
				}
			}
			pendingDestroys.Add(new PendingDestroy { target = target, due = Time.timeValue + delay });
		}

		private static void RunDestroys()
		{
			if (pendingDestroys.Count == 0)
				return;
			double now = Time.timeValue + TimeEpsilon;
			List<PendingDestroy> due = pendingDestroys.Where(p => p.due <= now).ToList();
			if (due.Count == 0)
				return;
			pendingDestroys.RemoveAll(p => p.due <= now);
			foreach (PendingDestroy p in due)
				DestroyNow(p.target);

			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			cameras.RemoveAll(c => c.destroyed);
			rigidbodies.RemoveAll(c => c.destroyed);
			updaters.RemoveAll(c => c.destroyed);
			lateUpdaters.RemoveAll(c => c.destroyed);
			fixedUpdaters.RemoveAll(c => c.destroyed);
			pendingStarts.RemoveAll(c => c.destroyed);
			invokes.RemoveAll(inv => inv.owner.destroyed);
			coroutines.RemoveAll(co => co.owner.destroyed);
		}

		private static void DestroyNow(Object target)
		{
			if (target.destroyed)
				return;
			if (target is GameObject go)
			{
				List<GameObject> all = new List<GameObject>();
				CollectHierarchy(go, all);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb)
							EndScript(mb);
				go.transform.parent?.children.Remove(go.transform);
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					g.activeInHierarchyField = false;
					foreach (Component c in g.components)
						c.destroyed = true;
				}
			}
			else if (target is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (target is Component comp)
			{
				if (comp is MonoBehaviour mb)
					EndScript(mb);
				comp.gameObject?.components.Remove(comp);
				comp.destroyed = true;
			}
			else
			{
				target.destroyed = true;
			}
		}

		/// <summary>A script being destroyed: OnDisable if it was enabled, OnDestroy if it had woken.</summary>
		private static void EndScript(MonoBehaviour mb)
		{
			if (mb.enableSent)
			{
				mb.enableSent = false;
				Call(mb, mb.info.OnDisable, null);
			}
			if (mb.awoken)
				Call(mb, mb.info.OnDestroy, null);
			StopCoroutines(mb);
		}

		private static void CollectHierarchy(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children)
				CollectHierarchy(child.gameObject, all);
		}

		// ---- physics ----

		private static void FixedStep()
		{
			CallEach(fixedUpdaters, s => s.FixedUpdate);
			PhysicsStep();
		}

		/// <summary>Moves non-kinematic rigidbodies by their velocity, then finds the overlapping pairs of
		/// enabled colliders on active objects (at least one with a rigidbody, not both on the same one) and
		/// sends OnTriggerEnter/Stay (when one is a trigger) or OnCollisionEnter (when they start to touch
		/// and neither is a trigger).</summary>
		private static void PhysicsStep()
		{
			float step = Time.fixedDeltaTime;
			foreach (Rigidbody rb in rigidbodies)
				if (!rb.destroyed && !rb.isKinematic && rb.gameObject.activeInHierarchy && rb.velocity.sqrMagnitude > 0f)
					rb.transform.position += rb.velocity * step;

			boxes.Clear();
			foreach (Collider c in colliders)
				if (IsLive(c))
					boxes.Add(new Box { collider = c, bounds = c.bounds, body = c.attachedRigidbody });

			Dictionary<long, Contact> before = contacts;
			contacts = previousContacts;
			previousContacts = before;
			contacts.Clear();
			entered.Clear();
			stayed.Clear();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					Box p = boxes[i], q = boxes[j];
					if (p.body == null && q.body == null)
						continue;
					if (ReferenceEquals(p.body, q.body))
						continue;
					if (!p.bounds.Overlaps(q.bounds))
						continue;
					Collider a = p.collider, b = q.collider;
					long key = PairKey(a, b);
					bool trigger = a.isTrigger || b.isTrigger;
					Contact contact = new Contact { a = a, b = b, trigger = trigger };
					contacts[key] = contact;
					if (!before.TryGetValue(key, out Contact last) || last.trigger != trigger)
						entered.Add(contact);
					else if (trigger)
						stayed.Add(contact);
				}
			}

			foreach (Contact c in entered)
			{
				if (c.trigger)
					SendTrigger(c, "OnTriggerEnter");
				else
					SendCollision(c);
			}
			foreach (Contact c in stayed)
				SendTrigger(c, "OnTriggerStay");
		}

		/// <summary>An enabled collider on an active object, as physics steps and raycasts see them.</summary>
		internal static bool IsLive(Collider c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

		private static long PairKey(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		private static void SendTrigger(Contact c, string message)
		{
			SendPhysicsMessage(c.a, message, c.b);
			SendPhysicsMessage(c.b, message, c.a);
		}

		private static void SendCollision(Contact c)
		{
			SendPhysicsMessage(c.a, "OnCollisionEnter", new Collision { collider = c.b, rigidbody = c.b.attachedRigidbody });
			SendPhysicsMessage(c.b, "OnCollisionEnter", new Collision { collider = c.a, rigidbody = c.a.attachedRigidbody });
		}

		/// <summary>To the scripts of the collider's object, and of its rigidbody's object when that is a parent.</summary>
		private static void SendPhysicsMessage(Collider self, string message, object other)
		{
			if (!IsLive(self))
				return;
			GameObject go = self.gameObject;
			SendMessage(go, message, other);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && !ReferenceEquals(rb.gameObject, go))
				SendMessage(rb.gameObject, message, other);
		}
	}
}
