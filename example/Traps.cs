// The Level scene's traps and platforms as the editor holds them: the static traps LevelBuilder puts on
// obstacle markers, a room with a pit and a kill box, and a room with a ladder, passthrough platforms,
// bricks and a respawn point. Art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static partial class LevelScene
{
	/// <summary>The static traps of the obstacle lists.</summary>
	public static GameObject Spikes, StaticCannon, UpCannon, CircleCannon;
	/// <summary>Rooms of the room lists: a floor gap over a pit and a kill box; a ladder, passthrough platforms, bricks and a respawn point.</summary>
	public static GameObject PitRoom, LadderRoom;

	static void MakeTraps()
	{
		Spikes = Engine.Prefab("Spikes");
		Spikes.transform.localScale = new Vector3(Cell / 2, Cell / 4, 1);
		Add<tk2dSprite>(Spikes);
		Box(Spikes, 1, 1, 4, true);
		Add<Spikes>(Spikes);
		StaticCannon = Cannon<ShootingStaticObject>("StaticCannon");
		UpCannon = Cannon<ShootingUpObject>("UpCannon");
		CircleCannon = Cannon<ShootingByCircleObject>("CircleCannon");

		// The gap is one cell, a jump wide; the pit under it and the kill box each cost a life. Rooms 8 cells
		// high keep their doorways 3 cells below the middle, as the 6-cell rooms do.
		PitRoom = RoomPrefab("PitRoom",
			"#vvvvvvvvvv#",
			">..........<",
			">..........<",
			">..........<",
			">..........<",
			"lKDD.DEkDEKr",
			"#^^^.^^^^^^#",
			"###>F<######");
		// The ladder climbs from the floor through its top step onto the ledge.
		LadderRoom = RoomPrefab("LadderRoom",
			"#vvvvvvvvvv#",
			">.D.D......<",
			">T^R^^.....<",
			">H......B..<",
			"lHDE-.-.EbDr",
			"#^^^^^^^^^^#");
	}

	/// <summary>A cannon that fires the pooled fireballs from its middle; it has no collider, so they do not stop on it.</summary>
	static GameObject Cannon<T>(string name) where T : MonoBehaviour
	{
		GameObject g = Engine.Prefab(name);
		Add<tk2dSprite>(g);
		g.AddComponent<AudioSource>();
		T cannon = Add<T>(g);
		System.Reflection.FieldInfo at = typeof(T).GetField("shootingPosition");
		if (at != null) at.SetValue(cannon, g.transform);
		return g;
	}

	/// <summary>The Level scene's part: the obstacle lists, and the player takes away the bricks that go on touch.</summary>
	static void BuildTraps()
	{
		foreach (List<GameObject> obstacles in new[] { Builder.obstaclesPrefabs, Builder.obstaclesEasyPrefabs, Builder.obstaclesHardPrefabs })
			obstacles.AddRange(new[] { Spikes, StaticCannon, UpCannon, CircleCannon });
		// BrickToDestroyOnTouch takes away the backgroundTiles it touches, so the one that touches carries it.
		Add<BrickToDestroyOnTouch>(Player);
	}

	/// <summary>RoomPrefab's trap and platform cells; false for any other cell.</summary>
	static bool TrapCell(char c, GameObject room, Vector3 at)
	{
		GameObject g;
		switch (c)
		{
			case 'O':
				CellObject("ObstacleSpawn", room, at, "generatingObstacles");
				return true;
			case 'F':
				g = CellObject("Pit", room, at, "Untagged");
				Box(g, 1, 1, 4, true);
				Add<FallDown>(g);
				return true;
			case 'k':
				// A low block on the floor, half a cell wide.
				g = Slab("KillBox", room, at, Cell / 2, Cell / 4, -1);
				Box(g, 1, 1, 4, false);
				Add<KillBox>(g);
				return true;
			case 'H':
			case 'T':
				// The ladder is a trigger, so bodies pass it (the controller finds it by overlap); its top step is ground.
				g = CellObject(c == 'H' ? "Ladder" : "TopStep", room, at, "Untagged");
				Box(g, 1, 1, 4, c == 'H');
				LadderCollider ladder = c == 'H' ? Add<LadderCollider>(g) : Add<TopStepPlatform>(g);
				ladder.control = Add<LadderControl>(g);
				return true;
			case '-':
				// A thin platform at the top of the cell, above the heads of the player and the enemies below.
				g = Slab("PassThroughPlatform", room, at, Cell, Cell / 8, 1);
				Box(g, 1, 1, 4, false);
				Add<PassthroughPlatform>(g);
				return true;
			case 'B':
				g = CellObject("Brick", room, at, "Untagged");
				Brick brick = Add<Brick>(g);
				brick.myCollider = Box(g, 1, 1, 4, false);
				brick.myRenderer = g.GetComponent<MeshRenderer>();
				return true;
			case 'b':
				Box(CellObject("CrumblingBrick", room, at, "backgroundTiles"), 1, 1, 4, false);
				return true;
			case 'R':
				g = CellObject("RespawnPoint", room, at, "Untagged");
				Box(g, 1, 1, 4, false);
				Add<RespawnPoint>(g).respawnPositionOffset = new Vector3(0, Cell, 0);
				return true;
		}
		return false;
	}

	/// <summary>A cell object w by h, against the cell's bottom (side -1) or top (side 1).</summary>
	static GameObject Slab(string name, GameObject room, Vector3 at, float w, float h, int side)
	{
		GameObject g = CellObject(name, room, at, "Untagged");
		g.transform.localScale = new Vector3(w, h, 1);
		g.transform.localPosition = at + new Vector3(0, side * (Cell - h) / 2, 0);
		return g;
	}
}
