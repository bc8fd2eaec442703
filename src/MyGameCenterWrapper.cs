/*
 * Connects to Game Center achievements. The constructor clears old listeners and registers new
 * ones before it starts the manager, and PostAchievement submits progress.
 */
using UnityEngine;

public class MyGameCenterWrapper {
	
	public MyGameCenterWrapper() 
	{
		GameCenterManager.dispatcher.clearEvents();
		//Listen to events from GameCenterManager
		GameCenterManager.dispatcher.addEventListener("game_center_achievements_loaded", OnAchievementsLoaded);
		GameCenterManager.dispatcher.addEventListener("game_center_achievement_progress", OnAchievementProgress);
		GameCenterManager.dispatcher.addEventListener("game_center_achievements_reset", OnAchievementsReset);

		//init the manager after listeners have been established
        GameCenterManager.init();
	}
	
    #region Achievement Events
	private void OnAchievementsLoaded()
	{
	}
	private void OnAchievementsReset()
	{
	}
	
	private void OnAchievementProgress(CEvent e)
	{
		AchievementTemplate data = e.data as AchievementTemplate;
		
		if (data.progress == 100)
		{
		 	// A finished achievement shows a banner with underscores turned into spaces, so
		 	// Key_master reads "Key master".
		 	IOSNotificationController.instance.ShowNotificationBanner("Achievement unlocked!", data.id.Replace("_"," "));	
		}
		
	}
	#endregion
	
	public void PostAchievement(string id, float progress = 100)
	{
		// An achievement already at 100 is not submitted again. Progress defaults to 100, which
		// unlocks in one call.
		if (GameCenterManager.getAchievementProgress(id) != 100)
		{
			
			GameCenterManager.submitAchievement(progress, id, false);
			
		}
	}
	
}
