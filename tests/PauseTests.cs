/*
 * Starts a level with chosen worn items and saved stats, opens the pause screen, and checks the
 * player stats and item panels it shows and what each of its buttons does. StartLevel saves the
 * data before loading the scene so the level reads it, and sets the coins only after the build;
 * ClickOnPause clicks a named button of the pause screen and runs one frame.
 */
using UnityEngine;
using Xunit;

public class PauseTests : GameTest
{
	PlayerGameData data;

	// A level with the hat (and chestItem) worn, paused by a click on PAUSE.
	void StartLevel(string chestItem)
	{
		LevelScene.Install();
		// Sprite ids 7 and 5 are set on the prefabs so the pause icons can be matched against
		// them.
		LevelScene.AdventurerHat.GetComponent<WearablePickableObject>().pickableItem.GetComponent<tk2dSprite>().spriteId = 7;
		LevelScene.AdventurerArmor.GetComponentInChildren<WearableItem>().gloves.GetComponent<tk2dSprite>().spriteId = 5;
		data = PlayerGameData.Instance;
		data.Reset();
		data.headItem = "AdventurerHat";
		data.headItemLevel = 2;
		data.chestItem = chestItem;
		data.chestItemLevel = 1;
		data.kills = 12;
		data.stageNumber = 3;
		data.SaveData();
		Engine.LoadScene("Level");
		LevelScene.RunUntilBuilt();
		LevelScene.Manager.Coins = 57;
		LevelScene.Click(LevelScene.Pause);
		Engine.Frame();
	}

	/// <summary>
	/// path is relative to screen; a path that is not found makes Find give null and the call then
	/// throws.
	/// </summary>
	static string Text(GameObject screen, string path) { return screen.transform.Find(path).GetComponent<tk2dTextMesh>().text; }

	void ClickOnPause(string button)
	{
		LevelScene.Click(LevelScene.Pause.pauseScreen.transform.Find(button));
		Engine.Frame();
	}

	[Fact]
	public void PauseShowsThePlayerAndWornItemsAndMainMenuLeavesWithTheSavedData()
	{
		StartLevel("");
		PauseButton pause = LevelScene.Pause;
		Assert.Equal(0f, Time.timeScale);
		Assert.True(pause.pauseScreen.activeInHierarchy && pause.pauseScreen2.activeInHierarchy);
		Assert.Equal(new[] { "100", "100", "7", "57", "12", "3", "3", "FULL SET NOT EQUIPPED" },
			new[] { pause.maxHP.text, pause.hp.text, pause.damage.text, pause.coins.text, pause.killed.text, pause.lives.text, pause.stage.text, pause.setBonusDescription.text });
		Assert.Equal("1", pause.level.text);
		Assert.Equal(7, pause.headItem.transform.Find("icon/itemSprite").GetComponent<tk2dSprite>().spriteId);
		Assert.Equal(new[] { "ADVENTURER HAT", "2", "20", "2", "ADVENTURER" },
			new[] { Text(pause.headItem, "title_box/itemName"), Text(pause.headItem, "score_box/armorValue"), Text(pause.headItem, "score_box/healthValue"),
				Text(pause.headItem, "score_box/levelValue"), Text(pause.headItem, "score_box/bounusName") });
		// With no chest item the panel title reads BODY.
		Assert.Equal("BODY", Text(pause.chestItem, "title_box/itemName"));

		ClickOnPause("ResumeButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pause.pauseScreen.activeSelf || pause.pauseScreen2.activeSelf);
		LevelScene.Click(pause);
		Engine.Frame();

		data.kills = 40;
		ClickOnPause("MainMenuButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The in-memory 40 is dropped: after leaving for the main menu the saved 12 is back.
		Assert.Equal(12, data.kills);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AFullSetShowsItsBonusAndNewGameStartsARunningLevel()
	{
		StartLevel("AdventurerArmor");
		PauseButton pause = LevelScene.Pause;
		Assert.Equal("YOU CAN SEE MUCH FURTHER NOW!", pause.setBonusDescription.text);
		Assert.Equal("ADVENTURER ARMOR", Text(pause.chestItem, "title_box/itemName"));
		tk2dSprite leftHand = pause.chestItem.transform.Find("icon/itemLHSprite").GetComponent<tk2dSprite>();
		Assert.Equal(5, leftHand.spriteId);
		Assert.True(leftHand.GetComponent<MeshRenderer>().enabled);

		ClickOnPause("NewGameButton");
		Assert.Equal("Level", Application.loadedLevelName);
		// New game clears the worn hat and the kill count before the level loads again.
		Assert.Equal("", data.headItem);
		Assert.Equal(0, data.kills);
		Assert.Equal(1f, Time.timeScale);
		// The count RunUntilBuilt returns must lie between 1 and 1199, so the new level gets built
		// with time running.
		Assert.InRange(LevelScene.RunUntilBuilt(), 1, 1199);
		Assert.Empty(Engine.Exceptions);
	}
}
