/*
 * Runs levels from freshly reset data to check quest offers, acceptance, progress, completion and
 * failure, and the windows of signs and quest givers. StartLevel resets the saved data and calls
 * LoadLevel, which loads the level, runs it until built and keeps its GameManager in gm; a test
 * can change data and call LoadLevel again to carry a quest into a new level. Shows looks for an
 * active text mesh with exactly the given text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class QuestTests : GameTest
{
	GameManager gm;
	PlayerGameData data;

	void StartLevel()
	{
		LevelScene.Install();
		data = PlayerGameData.Instance;
		data.Reset();
		LoadLevel();
	}

	void LoadLevel()
	{
		Engine.LoadScene("Level");
		LevelScene.RunUntilBuilt();
		gm = LevelScene.Manager;
	}

	// Puts a trigger where the player stands; the physics reports the entry.
	static void MoveToPlayer(GameObject g, float dx = 0) { g.transform.position = LevelScene.Player.transform.position + new Vector3(dx, 0, 0); }

	static bool Shows(string text) { return Engine.ActiveComponents<tk2dTextMesh>().Exists(m => m.text == text); }

	[Fact]
	public void AcceptedQuestIsShownAndTheHiddenRoomCompletesIt()
	{
		StartLevel();
		QuestGiverScript giver = LevelScene.QuestGiver.GetComponent<QuestGiverScript>();
		// The offer is the first quest of the stage's five: FIND HIDDEN ROOM.
		int seed = 0;
		// Counts seeds up from 1 until the first Range(0, 5) draw is 0, then sets that seed again
		// so the same draw sequence replays from its start.
		do UnityEngine.Random.seed = ++seed; while (UnityEngine.Random.Range(0, 5) != 0);
		UnityEngine.Random.seed = seed;
		MoveToPlayer(giver.gameObject, 2);
		Engine.RunFrames(70);
		Assert.True(giver.questWindow.activeSelf);
		Assert.False(giver.exlamationIcon.activeSelf);
		// The giver, placed 2 units right of the player, ends up flipped on x.
		Assert.Equal(-1, giver.transform.localScale.x);
		Assert.True(Shows("FIND HIDDEN ROOM") && Shows("100 COINS") && Shows("90 SECONDS"));

		LevelScene.Click(giver.GetComponentInChildren<AcceptQuestScript>());
		Engine.Frame();
		Assert.True(data.isQuestActive);
		Assert.False(giver.questWindow.activeSelf);
		Assert.True(gm.questText.activeSelf);
		Assert.Equal(new[] { "FIND HIDDEN ROOM", "TIME: 90 sec", "0/1" }, new[] { gm.questDescriptionMesh.text, gm.questDurationMesh.text, gm.questProgressMesh.text });
		Assert.True(Shows("QUEST ACCEPTED"));

		HiddenRoomScript room = Object.FindObjectOfType<HiddenRoomScript>();
		MoveToPlayer(room.gameObject);
		Engine.RunFrames(2);
		Assert.True(Shows("Hidden place unlocked!"));
		// Finding the room gives 100 coins and 10000 score at once; QUEST COMPLETED! follows
		// within a second.
		Assert.Equal(new[] { 100, 10000 }, new[] { gm.Coins, gm.Score });
		Engine.RunFrames(60);
		Assert.True(Shows("QUEST COMPLETED!"));
		Assert.False(gm.questText.activeSelf);
		Assert.True(room.GetComponent<tk2dTiledSprite>().color.a < 0.2f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void QuestListsFollowTheStage()
	{
		data = PlayerGameData.Instance;
		AcceptQuestScript offer = Engine.Prefab("QuestWindow").AddComponent<AcceptQuestScript>();
		// quests is private, so it is read by reflection after FillQuests fills it from the
		// current stageNumber; no scene is loaded for this test.
		FieldInfo quests = typeof(AcceptQuestScript).GetField("quests", BindingFlags.NonPublic | BindingFlags.Instance);
		string common = "Hidden Room,Bat,decorations,";
		var expected = new Dictionary<int, string>
		{
			{ 1, common + "MeleeEnemy1,ShootingEnemy1" },
			{ 3, common + "MeleeEnemy1,ShootingEnemy1" },
			{ 4, common + "MeleeEnemy2,ShootingEnemy2,YettiEnemy" },
			{ 7, common + "MeleeEnemy2,ShootingEnemy2,YettiEnemy" },
			{ 8, common + "MeleeEnemy3,ShootingEnemy3,RazorEnemy" },
			{ 11, common + "MeleeEnemy3,ShootingEnemy3,RazorEnemy" },
			{ 12, common + "MeleeEnemy3,ShootingEnemy3,RazorEnemy,YettiEnemy,SkullEnemy,Player" },
		};
		// Stages 1 to 3, 4 to 7 and 8 to 11 each share a list, and stage 12 adds three entries and
		// sets a 20 s limit on its last quest instead of 90 s.
		foreach (var stage in expected)
		{
			data.stageNumber = stage.Key;
			offer.FillQuests();
			List<Quest> list = (List<Quest>)quests.GetValue(offer);
			Assert.Equal(stage.Value, string.Join(",", list.Select(q => q.questMonsterName)));
			Assert.Equal(stage.Key < 12 ? 90 : 20, list.Last().questDuration);
		}
	}

	[Fact]
	public void ActiveQuestGoesOnNextLevelCountsItsMonsterAndFailsWhenTimeIsUp()
	{
		StartLevel();
		data.isQuestActive = true;
		data.questDescription = "KILL 3 BERSERKERS";
		data.questMonsterName = "MeleeEnemy1";
		data.questMonstersToKill = 3;
		data.questDuration = 90;
		data.questReward = 75;
		// LoadLevel alone, without a reset, so the quest stays active into the new level.
		LoadLevel();
		Engine.RunFrames(2);
		Assert.True(LevelScene.QuestGiver == null);
		Assert.True(gm.questText.activeSelf);
		Assert.Equal("KILL 3 BERSERKERS", gm.questDescriptionMesh.text);

		// Only the quest's own monster counts: 0/3 becomes 1/3.
		Assert.False(gm.CheckQuestObjective("ShootingEnemy1(Clone)"));
		Assert.True(gm.CheckQuestObjective("MeleeEnemy1(Clone)"));
		Assert.Equal("1/3", gm.questProgressMesh.text);

		// 88 of the 90 s are used, and 150 frames (2.5 s) pass the limit.
		data.questTimeElapsed = 88;
		Engine.RunFrames(150);
		Assert.True(Shows("QUEST FAILED!"));
		Assert.False(gm.questText.activeSelf);
		// A failed quest counts no more kills and pays no reward.
		Assert.False(gm.CheckQuestObjective("MeleeEnemy1(Clone)"));
		Assert.Equal(0, gm.Coins);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WindowsCloseAndIconsComeBackWhenThePlayerLeaves()
	{
		StartLevel();
		ExplaineScript explainer = Object.FindObjectOfType<ExplaineScript>();
		GameObject sign = explainer.gameObject;
		QuestGiverScript giver = LevelScene.QuestGiver.GetComponent<QuestGiverScript>();
		HiddenRoomScript room = Object.FindObjectOfType<HiddenRoomScript>();
		foreach (GameObject g in new[] { sign, giver.gameObject, room.gameObject })
			MoveToPlayer(g);
		// All three triggers sit at the player; 70 frames later both windows are open and their
		// icons hidden.
		Engine.RunFrames(70);
		Assert.True(explainer.questWindow.activeSelf && giver.questWindow.activeSelf);
		Assert.False(explainer.exlamationIcon.activeSelf || giver.exlamationIcon.activeSelf);

		foreach (GameObject g in new[] { sign, giver.gameObject, room.gameObject })
			MoveToPlayer(g, 100);
		Engine.RunFrames(70);
		Assert.False(explainer.questWindow.activeSelf || giver.questWindow.activeSelf);
		Assert.True(explainer.exlamationIcon.activeSelf && giver.exlamationIcon.activeSelf);
		Assert.True(explainer.tiledIconSprite.color.a > 1 && giver.tiledIconSprite.color.a > 1 && room.GetComponent<tk2dTiledSprite>().color.a > 1);
		Assert.Empty(Engine.Exceptions);
	}
}
