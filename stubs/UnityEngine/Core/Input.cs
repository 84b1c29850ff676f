// Stand-in for the Unity engine's Input: nothing is read from a device. The host sets the touches (they
// stay until set again); no mouse button or key is ever held, and "Down"/"Up" compare with the state at the
// end of the previous frame. The gyroscope reads zero unless the host sets it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Stationary = 2, Ended = 3 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		A = 97, D = 100,
		RightArrow = 275, LeftArrow = 276
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 rotationRateUnbiased { get; set; } = Vector3.zero;
		public Vector3 userAcceleration { get; set; } = Vector3.zero;
	}

	public static class Input
	{
		private static Touch[] currentTouches = new Touch[0];
		private static bool mouseHeld, mouseHeldBefore;
		private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Gyroscope gyro { get; private set; } = new Gyroscope();

		public static int touchCount => currentTouches.Length;
		public static Touch[] touches => (Touch[])currentTouches.Clone();

		public static Vector3 mousePosition { get; private set; } = Vector3.zero;

		/// <summary>Only button 0 (the host's one mouse button).</summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !mouseHeldBefore;
		public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && mouseHeldBefore;

		public static bool GetKey(KeyCode key) => keys.Contains(key);

		/// <summary>The host's touches; they stay until set again (none: no touch).</summary>
		public static void SetTouches(params Touch[] touches)
		{
			currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
		}

		/// <summary>Remembers this frame's button for the next frame's Down/Up.</summary>
		internal static void EndFrame()
		{
			mouseHeldBefore = mouseHeld;
		}

		internal static void Reset()
		{
			currentTouches = new Touch[0];
			mousePosition = Vector3.zero;
			mouseHeld = mouseHeldBefore = false;
			keys.Clear();
			gyro = new Gyroscope();
		}
	}
}
