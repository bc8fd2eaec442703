// Stand-in for the plugin's Game Center manager: achievements and scores kept in memory per id; the show calls print them.
using System.Collections.Generic;
using UnityEngine;

public class AchievementTemplate
{
	public string id;
	public float progress;
}

public static class GameCenterManager
{
	public static readonly EventDispatcherBase dispatcher = new EventDispatcherBase();
	// Progress (percent) per achievement id and the last score per leaderboard id; tests read (and may clear) these.
	public static readonly Dictionary<string, float> achievements = new Dictionary<string, float>();
	public static readonly Dictionary<string, int> scores = new Dictionary<string, int>();
	public static bool isInitialized;

	public static void init()
	{
		isInitialized = true;
		dispatcher.dispatch("game_center_achievements_loaded");
	}

	public static void submitAchievement(float percent, string achievementId, bool isCompleteNotification)
	{
		achievements[achievementId] = percent;
		AchievementTemplate tpl = new AchievementTemplate();
		tpl.id = achievementId;
		tpl.progress = percent;
		dispatcher.dispatch("game_center_achievement_progress", tpl);
	}

	public static float getAchievementProgress(string achievementId)
	{
		float progress;
		return achievements.TryGetValue(achievementId, out progress) ? progress : 0;
	}

	public static void reportScore(int score, string leaderboardId)
	{
		scores[leaderboardId] = score;
	}

	public static void showAchievements()
	{
		Debug.Log("Game Center achievements:");
		foreach (KeyValuePair<string, float> a in achievements)
			Debug.Log("  " + a.Key + ": " + a.Value + "%");
	}

	public static void showLeaderBoard(string leaderboardId)
	{
		int score;
		Debug.Log("Game Center leaderboard " + leaderboardId + ": " + (scores.TryGetValue(leaderboardId, out score) ? score.ToString() : "no score"));
	}
}
