// Stand-in for the leaderboard plug-in (SocialBinding): signing in always succeeds, ReportScore keeps the best
// score per board and ShowLeaderboard prints the board.
using System.Collections.Generic;
using UnityEngine;

public static class SocialBinding {
	public static string gpgsLeaderboardId = "leaderboard";

	public static bool signedIn;
	public static int shownCount;
	public static Dictionary<string, long> scores = new Dictionary<string, long>();

	public static void AuthenticatePlayer() {
		signedIn = true;
		Debug.Log("[leaderboard] player signed in");
	}

	public static void ReportScore(long score, string leaderboardId) {
		long best;
		if (!scores.TryGetValue(leaderboardId, out best) || score > best) {
			scores[leaderboardId] = score;
		}
		Debug.Log("[leaderboard] " + leaderboardId + ": score " + score + " reported, best " + scores[leaderboardId]);
	}

	public static void ShowLeaderboard(string leaderboardId) {
		shownCount++;
		long best;
		if (scores.TryGetValue(leaderboardId, out best)) {
			Debug.Log("[leaderboard] " + leaderboardId + ": best " + best);
		} else {
			Debug.Log("[leaderboard] " + leaderboardId + ": no score yet");
		}
	}
}
