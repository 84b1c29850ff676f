// Stand-in for the Unity engine's Time: the host plays fixed frames of Engine.FrameTime; deltaTime is
// that times timeScale (0 freezes game time, Invokes and WaitForSeconds); physics steps are 0.02 s.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeValue;
		internal static double levelLoadTime;

		public static float deltaTime { get; internal set; } = Engine.FrameTime;
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		/// <summary>Scaled seconds since Engine.Reset.</summary>
		public static float time => (float)timeValue;
		/// <summary>Scaled seconds since Engine.Load.</summary>
		public static float timeSinceLevelLoad => (float)(timeValue - levelLoadTime);

		internal static void Reset()
		{
			timeValue = levelLoadTime = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			deltaTime = Engine.FrameTime;
			frameCount = 0;
		}
	}
}
