/*
 * Builds a fresh level from edited saved data and checks how spike hits lower health, how death
 * costs a life and respawns the player at the nearest touched checkpoint, and how the last death
 * ends the run. NewRun's helpers are shared with other test classes: Level resets the data,
 * applies the edit, loads the scene and runs it until built, and the rest place prefabs beside the
 * player or run frames at 60 per second.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A new game as the menu starts it (saved progress changed by edit), run until the level is built.</summary>
static class NewRun
{
	public static GameManager Level(Action<PlayerGameData> edit = null, int seed = 7)
	{
		// A fixed seed makes the generated level the same on every run.
		UnityEngine.Random.seed = seed;
		LevelScene.Install();
		PlayerGameData.Instance.Reset();
		if (edit != null) edit(PlayerGameData.Instance);
		Engine.LoadScene("Level");
		LevelScene.RunUntilBuilt();
		return GameManager.Instance;
	}

	public static GameObject Put(GameObject prefab, float dx)
	{
		return (GameObject)UnityEngine.Object.Instantiate(prefab, LevelScene.Player.transform.position + new Vector3(dx, 0, 0), Quaternion.identity);
	}

	/// <summary>Drops a pickup beside the player and runs frames until the player has taken it.</summary>
	public static void Pick(GameObject prefab)
	{
		GameObject drop = Put(prefab, 1);
		// Stops as soon as the pickup's collider is off, which marks it as taken, or after 120
		// frames (2 s).
		for (int i = 0; i < 120 && drop.collider.enabled; i++) Engine.Frame();
	}

	public static void Seconds(float s) { Engine.RunFrames(Mathf.RoundToInt(s * 60)); }
}

public class HealthTests : GameTest
{
	// Spikes on the player: one hit through the physics trigger, then they are gone.
	static void Spikes()
	{
		GameObject spikes = (GameObject)UnityEngine.Object.Instantiate(LevelScene.Spikes, LevelScene.Player.transform.position, Quaternion.identity);
		// Two frames give the trigger time to report, and destroying the spikes then stops further
		// hits.
		Engine.RunFrames(2);
		UnityEngine.Object.Destroy(spikes);
	}

	[Fact]
	public void HitsHurtThenDeathRespawnsAtTheTouchedCheckpoint()
	{
		GameManager gm = NewRun.Level(d => d.hitPoints = 13);
		Transform player = LevelScene.Player.transform;
		Checkpoint spawn = Engine.ActiveComponents<Checkpoint>().Single(c => c.name == "ActiveCheckpoint(Clone)");
		Checkpoint touched = Engine.ActiveComponents<Checkpoint>().Where(c => c != spawn).OrderBy(c => Vector3.Distance(c.transform.position, player.position)).First();
		player.position = touched.transform.position;
		Engine.RunFrames(2);
		Assert.Equal("SparkleActive", touched.GetComponent<tk2dSpriteAnimator>().playedClip);
		Assert.Equal("SparkleInactive", spawn.GetComponent<tk2dSpriteAnimator>().playedClip);
		Assert.False(touched.collider.enabled);

		Spikes();
		// From 13 hit points one hit leaves 5, so a hit takes 8; a second hit at once changes
		// nothing, and one half a second later brings health to 0.
		Assert.Equal("5", gm.playerHealth.text);
		Assert.True(gm.lowHpFog.gameObject.activeSelf);
		Spikes();
		Assert.Equal(5, gm.HitPoints);
		NewRun.Seconds(0.5f);
		Spikes();
		Assert.Equal(0, gm.HitPoints);
		// Lives still reads 3 right at death; a second later the HUD shows 2 lives and health back
		// at 100.
		Assert.Equal(3, gm.Lives);
		NewRun.Seconds(1);
		Assert.Equal(new[] { "2", "100" }, new[] { gm.playerLives.text, gm.playerHealth.text });
		Assert.False(gm.lowHpFog.gameObject.activeSelf);
		Assert.True(Vector3.Distance(touched.transform.position, player.position) < 0.5f);
		Assert.Equal(Quaternion.identity, player.rotation);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LastDeathSavesOnlyABeatenBestScoreResetsTheRunAndEndsTheGame()
	{
		// The first pass saves 4000; the second ends on 100, which does not beat it, so 4000 must
		// still be read back both times.
		foreach (int score in new[] { 4000, 100 })
		{
			NewRun.Level(d => { d.lives = 0; d.hitPoints = 8; d.score = score; d.stageNumber = 2; });
			Spikes();
			Assert.Equal("Level", Application.loadedLevelName);
			NewRun.Seconds(3);
			Assert.Equal("GameOver", Application.loadedLevelName);
			PlayerPrefs.Reload();
			Assert.Equal(4000, PlayerPrefs.GetInt("bestScore"));
			PlayerGameData data = PlayerGameData.Instance;
			Assert.Equal(new[] { score, 3, 0, 3, 1 }, new[] { data.scoreBeforeTheDeath, data.stageBeforeTheDeath, data.score, data.lives, data.stageNumber });
		}
	}
}
