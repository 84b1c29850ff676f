// Stand-in for the Unity engine's Input: nothing is read from a device. The host sets the touches (they
// stay until set again); no mouse button or key is ever held, pressed or released. The gyroscope reads zero
// unless the host sets it.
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

		public static Gyroscope gyro { get; private set; } = new Gyroscope();

		public static int touchCount => currentTouches.Length;
		public static Touch[] touches => (Touch[])currentTouches.Clone();

		public static Vector3 mousePosition => Vector3.zero;

		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;

		public static bool GetKey(KeyCode key) => false;

		/// <summary>The host's touches; they stay until set again (none: no touch).</summary>
		public static void SetTouches(params Touch[] touches)
		{
			currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
		}

		internal static void Reset()
		{
			currentTouches = new Touch[0];
			gyro = new Gyroscope();
		}
	}
}
