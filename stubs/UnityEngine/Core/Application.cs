// Stand-in for the Unity engine's Application: a Linux player (neither Android nor macOS), a settable
// persistentDataPath (created when read), and OpenURL that prints and keeps the address.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		// The folder persistentDataPath names, read as it is (PlayerPrefs reads it on every access).
		internal static string persistentDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "eyes-game");

		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>Every address OpenURL was given, oldest first.</summary>
		public static readonly List<string> openedUrls = new List<string>();

		/// <summary>The folder for saved data; the host or a test may point it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(persistentDataFolder);
				return persistentDataFolder;
			}
			set { persistentDataFolder = value; }
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
			openedUrls.Add(url);
		}
	}
}
