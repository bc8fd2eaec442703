using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelGenerationTests : GameTest
{
	const float C = LevelScene.Cell;

	/// <summary>Loads the "Level" scene at a stage and runs frames until LevelBuilder has finished.</summary>
	static void Load(int stage, int seed, System.Action afterLoad = null)
	{
		UnityEngine.Random.seed = seed;
		PlayerGameData.Instance.Reset();
		PlayerGameData.Instance.stageNumber = stage;
		Engine.LoadScene("Level");
		if (afterLoad != null) afterLoad();
		Assert.True(LevelScene.RunUntilBuilt() < 1200);
	}

	static GameObject PrefabOf(GameObject room)
	{
		return new[] { LevelScene.StartRoom, LevelScene.Room, LevelScene.StepRoom, LevelScene.PitRoom, LevelScene.LadderRoom, LevelScene.HiddenRoom }.Concat(LevelScene.BossRooms).First(p => p.name + "(Clone)" == room.name);
	}

	/// <summary>World positions of a placed room's markers, taken from its prefab, in the prefab's order.</summary>
	static List<KeyValuePair<string, Vector3>> Markers(GameObject room, string tag)
	{
		Transform prefab = PrefabOf(room).transform;
		List<KeyValuePair<string, Vector3>> list = new List<KeyValuePair<string, Vector3>>();
		for (int i = 0; i < prefab.childCount; i++)
			if (prefab.GetChild(i).tag == tag)
				list.Add(new KeyValuePair<string, Vector3>(prefab.GetChild(i).name, room.transform.position + prefab.GetChild(i).localPosition));
		return list;
	}

	static IEnumerable<Vector3> Doorways(GameObject room)
	{
		RoomInfo info = PrefabOf(room).GetComponent<RoomInfo>();
		return new[] { info.entryLeft, info.entryRight, info.entryUp, info.entryDown }.Where(e => e != null)
			.Select(e => room.transform.position + e.transform.localPosition);
	}

	static bool Near(Vector3 a, Vector3 b, float d = 0.01f) { return Mathf.Abs(a.x - b.x) < d && Mathf.Abs(a.y - b.y) < d; }

	static List<GameObject> Scene() { return Engine.ActiveComponents<Transform>().Select(t => t.gameObject).ToList(); }

	// Stage 3 is a boss stage: stage + 1 is a multiple of stageNumberMultiplier (4).
	[Theory]
	[InlineData(1, 1)]
	[InlineData(3, 2)]
	[InlineData(4, 3)]
	public void LevelIsBuiltFromRoomsToEnemiesAndPlayer(int stage, int seed)
	{
		LevelScene.Install();
		Load(stage, seed);
		LevelBuilder builder = LevelScene.Builder;
		bool bossStage = stage == 3;
		List<GameObject> main = builder.createdRooms, side = builder.createdAdditionalRooms, hidden = builder.createdHiddenRooms;
		List<GameObject> rooms = main.Concat(side).Concat(hidden).ToList();
		List<GameObject> scene = Scene();
		List<GameObject> tiles = scene.Where(g => g.name.StartsWith("Tile")).ToList();

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(stage == 1 ? 4 : 5, main.Count);
		Assert.Equal("StartRoom(Clone)", main[0].name);
		foreach (GameObject a in rooms)
			foreach (GameObject b in rooms)
			{
				Bounds p = a.GetComponent<MeshRenderer>().bounds, q = b.GetComponent<MeshRenderer>().bounds;
				Assert.True(a == b || p.min.x >= q.max.x - 0.01f || q.min.x >= p.max.x - 0.01f || p.min.y >= q.max.y - 0.01f || q.min.y >= p.max.y - 0.01f);
			}
		// Doorways of two rooms joined edge to edge lie one cell apart.
		System.Func<GameObject, GameObject, bool> joined = (a, b) => Doorways(a).Any(d => Doorways(b).Any(e => Mathf.Abs(Vector3.Distance(d, e) - C) < 0.01f));
		for (int i = 1; i < main.Count; i++)
			Assert.True(joined(main[i - 1], main[i]));
		Assert.NotEmpty(side);
		Assert.All(side, s => Assert.Contains(main, m => joined(m, s)));
		Assert.Equal(bossStage, side.Exists(s => s.name == "RazorBossRoom(Clone)"));
		Assert.Single(hidden);
		Assert.Single(scene, g => g.name == "HiddenRoom(Clone)");
		Assert.Contains(side, s => joined(s, hidden[0]));

		// Every blank is now its theme tile (or, beside a joined doorway, an edge piece), one tile a cell.
		Assert.Empty(GameObject.FindGameObjectsWithTag("generatingTerrain"));
		Assert.Equal(tiles.Count, tiles.Select(t => t.transform.position).Distinct().Count());
		List<Vector3> doors = rooms.SelectMany(Doorways).ToList();
		List<Vector3> joinedDoors = doors.Where(d => doors.Any(e => Mathf.Abs(Vector3.Distance(d, e) - C) < 0.01f)).ToList();
		foreach (GameObject room in rooms)
			foreach (KeyValuePair<string, Vector3> blank in Markers(room, "generatingTerrain"))
			{
				GameObject tile = tiles.Single(t => Near(t.transform.position, blank.Value));
				if (!joinedDoors.Any(d => Vector3.Distance(d, blank.Value) < C + 0.01f))
					Assert.Equal("Tile" + blank.Key.Substring(5) + "(Clone)", tile.name);
			}
		// Open doorways are walled; the side room's doorway to the hidden room keeps a tile without a collider.
		Vector3 hiddenDoor = Doorways(hidden[0]).Single(joinedDoors.Contains);
		foreach (Vector3 door in doors)
		{
			GameObject tile = tiles.SingleOrDefault(t => Near(t.transform.position, door));
			if (!joinedDoors.Contains(door))
				Assert.True(tile.collider.enabled);
			else if (Vector3.Distance(door, hiddenDoor) < C + 0.01f && door != hiddenDoor)
				Assert.False(tile.collider.enabled);
			else
				Assert.Null(tile);
		}

		// An enemy on every enemy marker, at the stage's level; from stage 4 a miniboss on one of them.
		List<GameObject> enemies = scene.Where(g => g.tag == "enemy" && g.transform.parent == null).ToList();
		List<Vector3> enemyMarks = rooms.SelectMany(r => Markers(r, "generatingEnemies")).Select(m => m.Value).ToList();
		Assert.Equal(enemyMarks.Count, enemies.Count);
		Assert.All(enemyMarks, m => Assert.Single(enemies, e => Near(e.transform.position, m, C)));
		List<GameObject> minibosses = enemies.Where(e => e.GetComponent<EnemyAsbtract>() == null).ToList();
		Assert.Equal(stage < 4 ? 0 : 1, minibosses.Count);
		FieldInfo level = typeof(EnemyAsbtract).GetField("enemyLevel", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.All(enemies.Except(minibosses), e => Assert.Equal(stage, level.GetValue(e.GetComponent<EnemyAsbtract>())));
		Assert.Equal(enemies.Count + (bossStage ? 1 : 0), LevelScene.Manager.enemyTotalCount);

		// The exit door stands on a decoration marker, except on the boss stage.
		List<GameObject> exits = scene.Where(g => g.name == "Door(Clone)").ToList();
		Assert.Equal(bossStage ? 0 : 1, exits.Count);
		Assert.All(exits, d => Assert.Contains(rooms.SelectMany(r => Markers(r, "generatingDecorations")),
			m => m.Value.x == d.transform.position.x && Mathf.Abs(d.transform.position.y - 0.75f * C - (m.Value.y - C / 2)) < 0.01f));

		// The 15th decoration marker left holds the chest.
		Assert.Single(scene, g => g.name == "Chest(Clone)");
		Assert.True(Near(LevelScene.Player.transform.position, Markers(main[0], "generatingSpawnPoints")[0].Value));
		Assert.True(LevelScene.Player.collider.enabled);
		Assert.True(LevelScene.Player.GetComponent<RaycastCharacterController>().controllerActive);
		Assert.Equal(bossStage ? "DEADLY ENEMY APPEARED!\nACCQUIRE THE KEY FROM HIS CORPSE" : "FIND THE KEY",
			GameObject.Find("PopupMessage2(Clone)").GetComponent<tk2dTextMesh>().text);

		// The miniboss's art is no sprite, so it is stood higher; it drops onto the floor by its marker.
		Engine.RunFrames(60);
		Assert.All(minibosses, b => Assert.Contains(enemyMarks, m => Near(b.transform.position, m, C) && Mathf.Abs(b.collider.bounds.min.y - (m.y - C / 2)) < 0.01f));
	}

	static GameObject Mark(string name, string tag, Transform room, float x, float y)
	{
		GameObject g = Engine.Prefab(name, room);
		g.tag = tag;
		g.transform.localPosition = new Vector3(x, y, 0);
		g.transform.localScale = new Vector3(C, C, 1);
		g.AddComponent<MeshRenderer>();
		return g;
	}

	[Fact]
	public void StageChoosesTheBandAndEveryNthObstacleSlot()
	{
		LevelScene.Install();
		string[] kinds = { "generatingMoveableObstacles", "generatingMoveableObstacles", "generatingHorizontalMovableObstacles",
			"generatingVerticalMovableObstacles", "generatingMoveableStickedObstacles", "generatingObstacles", "generatingObstacles" };
		for (int i = 0; i < kinds.Length; i++)
			Mark("ObstacleSpawn", kinds[i], LevelScene.StartRoom.transform, (i - 4) * C, C);
		GameObject obstacle = Mark("Obstacle", "Untagged", null, 0, 0);
		// stage -> band (tile set), every Nth slot made: the 7 above first, then the rooms' own markers
		int[,] cases = { { 1, 0, 10 }, { 2, 0, 6 }, { 4, 1, 6 }, { 8, 2, 3 }, { 12, 3, 2 }, { 20, -1, 1 } };
		for (int c = 0; c < cases.GetLength(0); c++)
		{
			Load(cases[c, 0], c, () =>
			{
				foreach (FieldInfo f in typeof(LevelBuilder).GetFields().Where(f => f.Name.Contains("bstacles")))
				{
					((List<GameObject>)f.GetValue(LevelScene.Builder)).Clear();
					((List<GameObject>)f.GetValue(LevelScene.Builder)).Add(obstacle);
				}
			});
			int band = LevelScene.Builder.levelObjectNumber;
			Assert.True(cases[c, 1] < 0 ? band >= 0 && band < 4 : band == cases[c, 1]);
			int slots = LevelScene.Builder.createdRooms.Concat(LevelScene.Builder.createdAdditionalRooms).Sum(r => kinds.Distinct().Sum(k => Markers(r, k).Count));
			Assert.Equal((slots + cases[c, 2] - 1) / cases[c, 2], Scene().Count(g => g.name == "Obstacle(Clone)"));
		}
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MinibossTakesOneEnemySlotFromTheSixthToTheLastButOne()
	{
		LevelScene.Install();
		Load(4, 3);
		List<Vector3> marks = LevelScene.Builder.createdRooms.Concat(LevelScene.Builder.createdAdditionalRooms)
			.SelectMany(r => Markers(r, "generatingEnemies")).Select(m => m.Value).ToList();
		List<GameObject> enemies = Scene().Where(g => g.tag == "enemy").ToList();
		GameObject boss = enemies.Single(e => e.name == "YettiEnemy(Clone)");
		int slot = marks.FindIndex(m => Near(boss.transform.position, m, C));
		Assert.InRange(slot, 5, marks.Count - 2);
		Assert.All(marks, m => Assert.Single(enemies, e => Near(e.transform.position, m, C)));
		Assert.Equal(marks.Count, LevelScene.Manager.enemyTotalCount);
		Assert.Empty(Engine.Exceptions);
	}

	static void Wall(float x)
	{
		GameObject wall = new GameObject("Wall");
		wall.AddComponent<BoxCollider>().size = new Vector3(C, C, C);
		wall.transform.position = new Vector3(x, 0, 0);
	}

	[Fact]
	public void RoomGoesToTheNextFreeSideWhenTheDrawnOneIsTaken()
	{
		LevelScene.Install();
		// A wall right of the start room: whatever side is drawn first, every room goes left.
		for (int seed = 1; seed <= 4; seed++)
		{
			Load(1, seed, () => Wall(30));
			List<GameObject> rooms = LevelScene.Builder.createdRooms.Concat(LevelScene.Builder.createdAdditionalRooms).ToList();
			Assert.Equal(5, rooms.Count);
			for (int i = 0; i < rooms.Count; i++)
				Assert.Equal(new Vector3(-24 * i, 0, 0), rooms[i].transform.position);
		}

		// Walls on both sides: the first room fits nowhere, so it is dropped and the level is the start room.
		Load(1, 1, () => { Wall(30); Wall(-30); });
		Assert.Single(LevelScene.Builder.createdRooms);
		Assert.Single(Scene(), g => g.GetComponent<RoomInfo>() != null);
		Assert.Empty(Engine.Exceptions);
	}
}
