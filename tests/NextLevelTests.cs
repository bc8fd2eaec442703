/*
 * Plays a level to the exit door and through the level-completed menu into the next stage,
 * checking what is saved and what is carried over. TakeTheDoor puts the player on the door
 * trigger, expects the game paused with one next-level button, clicks it and reloads PlayerPrefs
 * so the asserts read what was saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NextLevelTests : GameTest
{
	// Walks into the opened door and clicks the next-level button the menu shows in mid-screen.
	static void TakeTheDoor()
	{
		LevelScene.Player.transform.position = Engine.ActiveComponents<GotoNextLevelScript>().Single().transform.position;
		Engine.RunFrames(2);
		Assert.Equal(0, Time.timeScale);
		Assert.Single(Engine.ActiveComponents<GotoNextLevelButtonScript>());
		Input.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		Engine.RunFrames(1);
		Assert.Equal("LevelCompleted", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		PlayerPrefs.Reload();
	}

	[Fact]
	public void TheKeyOpensTheDoorAndTheNextLevelKeepsTheProgress()
	{
		GameManager gm = NewRun.Level(d => { d.score = 3000; d.bestScore = 10; });
		// Six of eight enemies are down: the seventh, shot dead, drops the key.
		gm.enemyTotalCount = 8;
		gm.enemyCurCount = 2;
		NewRun.Put(LevelScene.Enemy, 2);
		Input.Press(KeyCode.LeftShift);
		// Fires for up to 180 frames (3 s), stopping as soon as the key has dropped.
		for (int i = 0; i < 180 && !gm.hasKey; i++) Engine.Frame();
		Input.Release(KeyCode.LeftShift);
		Assert.True(gm.hasKey);
		Assert.Equal(1, gm.enemyCurCount);
		NewRun.Pick(LevelScene.DamageBoost);
		NewRun.Seconds(2);
		Assert.Empty(Engine.ActiveComponents<ClosedDoorScript>());
		int score = gm.Score;
		TakeTheDoor();
		// 3000 beats the saved best of 10, so stage 2 is saved and the best score and the rhlb01
		// leaderboard both hold the score.
		Assert.Equal(new[] { 2, score, score }, new[] { PlayerPrefs.GetInt("stageNumber"), PlayerPrefs.GetInt("bestScore"), GameCenterManager.scores["rhlb01"] });
		Assert.Equal(new[] { "DamageBoost", "" }, new[] { PlayerPrefs.GetString("inventoryItem0"), PlayerPrefs.GetString("inventoryItem1") });
		int elapsed = PlayerPrefs.GetInt("inventoryItemTime0");
		Assert.True(elapsed > 0);

		LevelScene.Click(Menus.Find<Transform>("NextStage"));
		Assert.InRange(Menus.FramesUntilLoad(), 30, 32);
		Engine.Frame();
		gm = GameManager.Instance;
		for (int i = 0; i < 600 && gm.inventory.Count == 0; i++) Engine.Frame();
		Assert.Equal(new[] { "DamageBoost" }, gm.inventory.Select(item => item.name));
		// The boost's elapsed time is carried over exactly, not restarted.
		Assert.Equal(elapsed, gm.inventory[0].GetComponent<DamageBoostOverTime>().TimeElapsed);
		Assert.True(gm.activeBonuses.isAttackBonusActive);
		Assert.False(gm.hasKey);
		Assert.Equal(score.ToString(), gm.playerScore.text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WithoutTheKeyTheDoorWaitsForTheLastEnemyAndAnUnbeatenBestScoreStays()
	{
		GameManager gm = NewRun.Level(d => { d.score = 50; d.bestScore = 900; });
		// Also written straight to PlayerPrefs, so the 900 read back at the end is in the file
		// whether or not the run saves it.
		PlayerPrefs.SetInt("bestScore", 900);
		NewRun.Seconds(2.5f);
		Assert.Single(Engine.ActiveComponents<ClosedDoorScript>());
		gm.enemyCurCount = 0;
		// With no enemies left the closed door goes within 2 s.
		NewRun.Seconds(2);
		Assert.Empty(Engine.ActiveComponents<ClosedDoorScript>());
		TakeTheDoor();
		Assert.Equal(new[] { 900, 50 }, new[] { PlayerPrefs.GetInt("bestScore"), PlayerPrefs.GetInt("score") });
	}
}
