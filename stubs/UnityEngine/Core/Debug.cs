// Stand-in for the Unity engine's Debug: the console is Engine.Log (by default the standard output).
namespace UnityEngine
{
	public static class Debug
	{
		private static string Text(object message) => message == null ? "Null" : message.ToString();

		public static void Log(object message) => Engine.Log?.Invoke(Text(message));
		public static void LogWarning(object message) => Engine.Log?.Invoke(Text(message));
		public static void LogError(object message) => Engine.Log?.Invoke("Error: " + Text(message));
	}
}
