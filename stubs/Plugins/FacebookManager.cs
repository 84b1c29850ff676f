// Stand-in for the Facebook sharing plug-in (FacebookManager, ShareDialogMode): nothing is posted. ShareSheet
// prints the link, the text and the image's path and size, calls responseCallback when given, and reports the
// finished share as the plug-in does, by SendMessage("FBShareResult") on the GameManager's object.
using System.IO;
using UnityEngine;

public enum ShareDialogMode {
	Native,
	Sheet
}

public static class FacebookManager {
	public static int shareCount;
	public static string lastText;
	public static string lastImagePath;

	public static void Initialize(FacebookUtils.FacebookOnInitialized callback) {
		Debug.Log("[facebook] initialized");
		if (callback != null) {
			callback();
		}
	}

	public static void ShareSheet(string link, string text, ShareDialogMode mode, FacebookUtils.FacebookCallback responseCallback = null, string imagesPath = null) {
		shareCount++;
		lastText = text;
		lastImagePath = imagesPath;
		long imageSize = (imagesPath != null && File.Exists(imagesPath)) ? new FileInfo(imagesPath).Length : 0;
		Debug.Log("[facebook] share (" + mode + "): " + link + " | " + text + " | image " + imagesPath + " (" + imageSize + " bytes)");
		if (responseCallback != null) {
			responseCallback(null);
		}
		GameManager gameManager = Object.FindObjectOfType<GameManager>();
		if (gameManager != null) {
			gameManager.gameObject.SendMessage("FBShareResult");
		}
	}
}
