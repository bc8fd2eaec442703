using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The Level scene as LevelScene builds it, less its LevelBuilder (GameManager then spawns
/// the player at the origin), on a floor; and the small prefabs of the trap tests.</summary>
static class Arena
{
	public static GameObject Player { get { return LevelScene.Player; } }
	public static RaycastCharacterController Controller { get { return Player.GetComponent<RaycastCharacterController>(); } }
	public static int HP { get { return GameManager.Instance.HitPoints; } }

	/// <summary>The floor's top is at the player's feet and it ends at x = floorEnd.</summary>
	public static void Build(int defence, float floorEnd = 40)
	{
		LevelScene.Install();
		PlayerGameData.Instance.Reset();
		PlayerGameData.Instance.defence = defence;
		Engine.SceneBuilders["Level"] = () => { LevelScene.Build(); Object.DestroyImmediate(LevelScene.Builder); };
		Engine.LoadScene("Level");
		// What LevelBuilder does once the level stands.
		Player.collider.enabled = true;
		Controller.controllerActive = true;
		Block(floorEnd - 40, -1.3f, 80, 1);
	}

	/// <summary>A wall or floor, deep as ground enemies look for ground at z 3; or a trigger holding a trap script.</summary>
	public static GameObject Block(float x, float y, float w, float h, System.Type trap = null)
	{
		GameObject g = new GameObject("Block");
		g.transform.position = new Vector3(x, y, 0);
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(w, h, 8);
		if (trap != null) { box.isTrigger = true; g.AddComponent(trap); }
		return g;
	}

	/// <summary>A prefab with a rigidbody, a box and an audio source.</summary>
	public static GameObject Body(string tag, bool flying, float w = 1, float h = 1)
	{
		GameObject g = Engine.Prefab(tag);
		g.tag = tag;
		g.AddComponent<Rigidbody>().useGravity = !flying;
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(w, h, 1);
		box.isTrigger = flying;
		g.AddComponent<AudioSource>();
		return g;
	}

	public static GameObject Spawn(GameObject prefab, float x, float y, float angle = 0)
	{
		return (GameObject)Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.Euler(0, 0, angle));
	}

	public static bool RunUntil(Func<bool> done, int frames)
	{
		while (frames-- > 0)
		{
			Engine.Frame();
			if (done()) return true;
		}
		return false;
	}
}

public class EnemyTests : GameTest
{
	[Fact]
	public void MeleeEnemyChasesStrikesAndStopsOnceShotDead()
	{
		Arena.Build(3);
		GameObject enemy = Arena.Spawn(LevelScene.Enemy, 5, 0);
		Assert.True(Arena.RunUntil(() => Arena.HP < 100, 240));
		Assert.Equal(100 - (10 - 3), Arena.HP);
		Assert.True(enemy.transform.position.x < 2);
		Assert.Equal(new Vector2(-5, 5), Arena.Controller.Velocity);
		ShootDeadAndWatch(enemy);
		Assert.False(enemy.activeSelf);
	}

	/// <summary>The player shoots the enemy dead: it fires no more, and with none of its shots flying it hurts no more.</summary>
	static void ShootDeadAndWatch(GameObject target)
	{
		// Its loot stays out: a health drop or a worn item would lift the HP watched after its death.
		DestructableObject loot = target.GetComponent<DestructableObject>();
		loot.rareItems.Clear();
		loot.epicItems.Clear();
		string enemy = target.name;
		Input.Press(KeyCode.LeftShift);
		Assert.True(Arena.RunUntil(() => PlayerGameData.Instance.kills == 1, 120), enemy);
		Input.Release(KeyCode.LeftShift);
		int shots = Engine.ActiveComponents<EnemyBullet>().Count, hp = Arena.HP;
		for (int i = 0; i < 150; i++)
		{
			Engine.Frame();
			Assert.True(Engine.ActiveComponents<EnemyBullet>().Count <= shots, enemy + " fires when dead");
		}
		if (shots == 0) Assert.Equal(hp, Arena.HP);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EnemiesAggroOnClearSightWithinTenUnitsOrWhenShot()
	{
		Arena.Build(3);
		GameObject bat = LevelScene.Bat;
		Arena.Block(2.5f, -0.4f, 0.5f, 0.8f);
		GameObject hidden = Arena.Spawn(bat, 5, -0.3f), far = Arena.Spawn(bat, -11, 0);
		Engine.RunFrames(60);
		Assert.Equal(5, hidden.transform.position.x);
		Assert.Equal(100, Arena.HP);

		// One shot over the low wall.
		Input.Press(KeyCode.LeftShift);
		Engine.Frame();
		Input.Release(KeyCode.LeftShift);
		Assert.True(Arena.RunUntil(() => Arena.HP < 100, 120));
		Assert.Equal(93, Arena.HP);
		Assert.Equal(-11, far.transform.position.x);

		Input.Press(KeyCode.LeftArrow);
		Assert.True(Arena.RunUntil(() => far.transform.position.x != -11, 120));
		Assert.InRange(Vector3.Distance(far.transform.position, Arena.Player.transform.position), 9.8f, 10);
	}

	[Fact]
	public void EnemyHitsTakeBaseDamageLessDefenceTimesArmourBonusAtLeastOneAndKilledEnemiesStop()
	{
		Hit(() => LevelScene.MeleeEnemy2, 3, false, 7);
		Hit(() => LevelScene.ShootingEnemy2, 3, true, 6);
		Hit(() => LevelScene.ShootingEnemy3, 5, true, 4);
		Hit(() => LevelScene.ShootingBat, 20, false, 1);
	}

	/// <summary>The example's enemy (taken once the scene is made) hurts the player at that defence.</summary>
	static void Hit(Func<GameObject> prefab, int defence, bool armourBonus, int damage)
	{
		Engine.Reset();
		Arena.Build(defence);
		GameManager.Instance.activeBonuses.isArmorBonusActive = armourBonus;
		GameObject enemy = Arena.Spawn(prefab(), 4, 0);
		Assert.True(Arena.RunUntil(() => Arena.HP < 100, 240), enemy.name);
		Assert.Equal(100 - damage, Arena.HP);
		Assert.True(Arena.Controller.Velocity.x < 0 && Arena.Controller.Velocity.y > 0);
		ShootDeadAndWatch(enemy);
	}
}
