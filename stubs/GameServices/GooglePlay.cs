// Stand-in for the plugin's Google Play connection and manager: connection state, achievements and scores kept per id.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayConnection : Singletone<GooglePlayConnection>
{
	[NonSerialized] public bool isConnected;

	public void connect()
	{
		isConnected = true;
	}
}

public class GooglePlayManager : Singletone<GooglePlayManager>
{
	// Achievements unlocked, steps added per incremental achievement, and the last score per leaderboard.
	[NonSerialized] public List<string> unlockedAchievements = new List<string>();
	[NonSerialized] public Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
	[NonSerialized] public Dictionary<string, int> scores = new Dictionary<string, int>();

	public void reportAchievement(string achievementId)
	{
		if (!unlockedAchievements.Contains(achievementId)) unlockedAchievements.Add(achievementId);
	}

	public void incrementAchievement(string achievementId, int numsteps)
	{
		int steps;
		achievementSteps.TryGetValue(achievementId, out steps);
		achievementSteps[achievementId] = steps + numsteps;
	}

	public void submitScore(string leaderboardId, int score)
	{
		// Keeps the last score sent, even a lower one, whereas a Google Play leaderboard keeps
		// each player's best score.
		scores[leaderboardId] = score;
	}

	public void showAchivmentsUI()
	{
		Debug.Log("Google Play achievements:");
		foreach (string id in unlockedAchievements) Debug.Log("  " + id + ": unlocked");
		foreach (KeyValuePair<string, int> a in achievementSteps) Debug.Log("  " + a.Key + ": " + a.Value + " steps");
	}

	public void showLeaderBoard(string leaderboardId)
	{
		int score;
		Debug.Log("Google Play leaderboard " + leaderboardId + ": " + (scores.TryGetValue(leaderboardId, out score) ? score.ToString() : "no score"));
	}
}
