/*
 * Drives the achievement wrapper and a quest kill through a running level, then the main menu's
 * login item through frames. Progress posts land in GameCenterManager.achievements, and a banner
 * appears only when an achievement is completed. Both tests end by checking that the engine caught
 * no exceptions.
 */
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
	[Fact]
	public void AchievementsAreSubmittedOnceCompleteAndQuestsAddBountyHunterProgress()
	{
		GameCenterManager.achievements.Clear();
		GameCenterManager.scores.Clear();
		// Preset to 20 so that the single completed quest below can be seen to add 10, giving 30.
		GameCenterManager.achievements["Bounty_Hunter"] = 20;
		PlayerGameData data = PlayerGameData.Instance;
		// A quest taken earlier: one melee enemy to kill.
		NewLevel.Start(() =>
		{
			data.coins = 99;
			data.isQuestActive = true;
			data.questMonsterName = "MeleeEnemy1";
			data.questMonstersToKill = 1;
			data.questDuration = 90;
			data.questReward = 75;
		});
		MyGameCenterWrapper wrapper = LevelScene.Manager.gameCenterWrapper;
		var banners = IOSNotificationController.instance.banners;

		wrapper.PostAchievement("Collectionaire", 40);
		Assert.Equal(40f, GameCenterManager.getAchievementProgress("Collectionaire"));
		Assert.Empty(banners);
		wrapper.PostAchievement("First_steps");
		// Posted without a percent and then with 50, First_steps stays at 100: the lower later
		// post does not bring it down, and its completion gives the only banner.
		wrapper.PostAchievement("First_steps", 50);
		Assert.Equal(100f, GameCenterManager.getAchievementProgress("First_steps"));
		Assert.Equal(new[] { "Achievement unlocked!: First steps" }, banners);

		GameObject enemy = (GameObject)Object.Instantiate(LevelScene.Enemy, NewLevel.Player.transform.position + new Vector3(2, 0, 0), Quaternion.identity);
		enemy.GetComponent<DestructableObject>().maxHealth = 1;
		Engine.RunFrames(2);
		NewLevel.Hold("left shift", 15);
		Assert.False(data.isQuestActive);
		Assert.Equal(30f, GameCenterManager.getAchievementProgress("Bounty_Hunter"));
		Assert.Equal(1, Singletone<GooglePlayManager>.instance.achievementSteps["achievement_bounty_hunter"]);
		// 99 starting coins plus the 75 reward gives 174.
		Assert.Equal(174, LevelScene.Manager.Coins);
		Assert.Equal(100f, GameCenterManager.getAchievementProgress("NWCWATTO"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ClickingTheLoginButtonConnects()
	{
		LevelScene.Install();
		Engine.LoadScene("MainMenu");
		GooglePlayConnection connection = Singletone<GooglePlayConnection>.instance;

		// The middle of the screen holds no item.
		Input.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		Engine.RunFrames(60);
		Assert.False(connection.isConnected);
		// The connection comes between 20 and 40 frames after the click, not at once.
		LevelScene.Click(Menus.Find<GPSLogin>("Login"));
		Engine.RunFrames(20);
		Assert.False(connection.isConnected);
		Engine.RunFrames(20);
		Assert.True(connection.isConnected);
		Assert.Empty(Engine.Exceptions);
	}
}
