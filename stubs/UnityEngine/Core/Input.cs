// Stand-in for the Unity engine's Input: nothing is read from a device. The host sets the touches, the
// mouse and the keys (they stay until set again); "Down"/"Up" compare with the state at the end of the
// previous frame. The gyroscope reads zero unless the host sets it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		LeftShift = 304, LeftControl = 306,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 rotationRate { get; set; } = Vector3.zero;
		public Vector3 rotationRateUnbiased { get; set; } = Vector3.zero;
		public Vector3 userAcceleration { get; set; } = Vector3.zero;
	}

	public static class Input
	{
		private static Touch[] currentTouches = new Touch[0];
		private static bool mouseHeld, mouseHeldBefore;
		private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();

		public static Gyroscope gyro { get; private set; } = new Gyroscope();

		public static int touchCount => currentTouches.Length;
		public static Touch[] touches => (Touch[])currentTouches.Clone();
		public static Touch GetTouch(int index) => currentTouches[index];

		public static Vector3 mousePosition { get; private set; } = Vector3.zero;

		/// <summary>Only button 0 (the host's one mouse button).</summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !mouseHeldBefore;
		public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && mouseHeldBefore;

		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !keysBefore.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && keysBefore.Contains(key);

		/// <summary>The host's touches; they stay until set again (none: no touch).</summary>
		public static void SetTouches(params Touch[] touches)
		{
			currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
		}

		public static void SetMouse(Vector3 position, bool held)
		{
			mousePosition = position;
			mouseHeld = held;
		}

		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
				keys.Add(key);
			else
				keys.Remove(key);
		}

		/// <summary>Remembers this frame's buttons and keys for the next frame's Down/Up.</summary>
		internal static void EndFrame()
		{
			mouseHeldBefore = mouseHeld;
			keysBefore.Clear();
			keysBefore.UnionWith(keys);
		}

		internal static void Reset()
		{
			currentTouches = new Touch[0];
			mousePosition = Vector3.zero;
			mouseHeld = mouseHeldBefore = false;
			keys.Clear();
			keysBefore.Clear();
			gyro = new Gyroscope();
		}
	}
}
