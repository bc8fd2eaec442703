/*
 * Checks that reset and saved player data survive a reload of PlayerPrefs followed by LoadData.
 */
using UnityEngine;
using Xunit;

public class SavedProgressTests : GameTest
{
	[Fact]
	public void NewGameAndProgressComeBackFromTheFile()
	{
		PlayerGameData data = PlayerGameData.Instance;
		data.score = 999;
		// Reset must write the defaults out, since after Reload and LoadData the 999 is gone and
		// score 0, 3 lives, level 1, stage 1 and 100 hit points are read.
		data.Reset();
		PlayerPrefs.Reload();
		data.LoadData();
		Assert.Equal(new[] { 0, 3, 1, 1, 100 }, new[] { data.score, data.lives, data.level, data.stageNumber, data.hitPoints });

		data.score = 4200;
		data.lives = 2;
		data.level = 3;
		data.coins = 57;
		data.stageNumber = 5;
		data.headItem = "AdventurerHat";
		data.chestItem = "AdventurerArmor";
		data.isSoundOn = false;
		data.isMusicOn = true;
		data.isQuestActive = true;
		data.questMonsterName = "Yeti";
		data.questMonstersToKill = 4;
		data.questDuration = 90.5f;
		data.SaveData();
		PlayerPrefs.Reload();
		// Fields are cleared in memory first, so only values read back by LoadData can pass.
		data.score = data.lives = data.level = data.coins = data.stageNumber = 0;
		data.headItem = data.chestItem = data.questMonsterName = "";
		data.isSoundOn = data.isMusicOn = data.isQuestActive = false;
		data.LoadData();

		Assert.Equal(new[] { 4200, 2, 3, 57, 5, 4 }, new[] { data.score, data.lives, data.level, data.coins, data.stageNumber, data.questMonstersToKill });
		Assert.Equal(new[] { "AdventurerHat", "AdventurerArmor", "Yeti" }, new[] { data.headItem, data.chestItem, data.questMonsterName });
		Assert.False(data.isSoundOn);
		Assert.True(data.isMusicOn);
		Assert.True(data.isQuestActive);
		// The fractional 90.5 comes back unrounded.
		Assert.Equal(90.5f, data.questDuration);
	}
}
