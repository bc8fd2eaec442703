using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BossTests : GameTest
{
	/// <summary>The boss the example's boss room of that index holds, one shot from death.</summary>
	static T Boss<T>(int room) where T : MonoBehaviour
	{
		T boss = LevelScene.BossRooms[room].GetComponentInChildren<T>();
		boss.GetComponent<DestructableObject>().maxHealth = 1;
		return boss;
	}

	/// <summary>The player walks right shooting the boss dead: isAlive is false, the key drops, the kill counts for the quest
	/// naming the boss, and until its death has played (OnBossDeath, before the 2 s it would stay) it runs, fires and hurts no more.</summary>
	static void ShootDeadAndWatch(GameObject boss, string quest)
	{
		PlayerGameData.Instance.isQuestActive = true;
		PlayerGameData.Instance.questMonsterName = quest;
		PlayerGameData.Instance.questMonstersToKill = 1;
		Input.Press(KeyCode.RightArrow);
		Input.Press(KeyCode.LeftShift);
		Assert.True(Arena.RunUntil(() => !boss.collider.enabled, 120));
		Input.Release(KeyCode.RightArrow);
		Input.Release(KeyCode.LeftShift);
		Assert.False(boss.GetComponent<Animator>().GetBool("isAlive"));
		Assert.Single(Engine.ActiveComponents<KeyDrop>());
		Assert.Equal(1, PlayerGameData.Instance.questMonstersCurrentProgress);
		List<EnemyBulletFX> shots = Engine.ActiveComponents<EnemyBulletFX>();
		int hp = Arena.HP;
		for (int i = 0; i < 110 && boss != null; i++)
		{
			Assert.Equal(0, boss.rigidbody.velocity.x);
			Engine.Frame();
			Assert.All(Engine.ActiveComponents<EnemyBulletFX>(), s => Assert.Contains(s, shots));
		}
		Assert.True(boss == null);
		if (shots.Count == 0) Assert.Equal(hp, Arena.HP);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RazorChargesTurnsAtPlayerAndLedgeThenStandsFacingThePlayerAndShootsBothGuns()
	{
		Arena.Build(3, 10);
		RazorBossController razor = Boss<RazorBossController>(0);
		razor.speed = 5;
		GameObject boss = Arena.Spawn(razor.gameObject, 5, 0.2f);
		Rigidbody body = boss.rigidbody;

		Assert.True(Arena.RunUntil(() => Arena.HP < 100, 120));
		Assert.Equal(92, Arena.HP);
		Assert.Equal(new Vector2(-5, 10), Arena.Controller.Velocity);
		Assert.Equal(5, body.velocity.x);
		Assert.True(Arena.RunUntil(() => body.velocity.x < 0, 120));
		Assert.InRange(boss.transform.position.x, 8.5f, 9.5f);
		Assert.True(Arena.RunUntil(() => !boss.GetComponent<Animator>().GetBool("isMoving"), 300));
		Assert.InRange(Time.time, 4.9f, 5.1f);
		Engine.Frame();
		Assert.Equal(0, body.velocity.x);
		Assert.Equal(-1, boss.transform.localScale.x);

		// The standing clip's Shoot event, once in the standing phase: both guns fire at the player.
		int hp = Arena.HP;
		List<EnemyBulletFX> shots = new List<EnemyBulletFX>();
		while (!boss.GetComponent<Animator>().GetBool("isMoving"))
		{
			Engine.Frame();
			foreach (EnemyBulletFX shot in Engine.ActiveComponents<EnemyBulletFX>())
				if (!shots.Contains(shot))
				{
					Assert.Equal(-15, shot.rigidbody.velocity.x);
					shots.Add(shot);
				}
		}
		Assert.Equal(2, shots.Count);
		Assert.Equal(hp - (15 - 3), Arena.HP);
		ShootDeadAndWatch(boss, "RazorEnemy");
	}

	[Fact]
	public void YettiRunsOnlyWithinFifteenUnitsAndHitsForDamageLessDefenceButAtLeastFive()
	{
		Arena.Build(18);
		YettiBossController yetti = Boss<YettiBossController>(2);
		GameObject boss = Arena.Spawn(yetti.gameObject, 15.5f, 0.2f);
		Engine.RunFrames(30);
		Assert.Equal(0, boss.rigidbody.velocity.x);

		Input.Press(KeyCode.RightArrow);
		Assert.True(Arena.RunUntil(() => boss.rigidbody.velocity.x != 0, 60));
		Input.Release(KeyCode.RightArrow);
		Assert.True(Vector3.Distance(boss.transform.position, Arena.Player.transform.position) < 15);
		Assert.Equal(-10, boss.rigidbody.velocity.x);
		Assert.True(Arena.RunUntil(() => Arena.HP < 100, 120));
		Assert.Equal(100 - 5, Arena.HP);
		Assert.False(boss.GetComponent<Animator>().GetBool("isMoving"));
		Engine.Frame();
		Assert.Equal(Mathf.Sign(Arena.Player.transform.position.x - boss.transform.position.x), boss.transform.localScale.x);
		ShootDeadAndWatch(boss, "YettiEnemy");
	}

	[Fact]
	public void SkullFliesAtThePlayerInSightAndFiresFromEachEyeInTurn()
	{
		Arena.Build(3);
		SkullBossController skull = Boss<SkullBossController>(1);
		GameObject wall = Arena.Block(4, 2, 1, 8);
		skull = Arena.Spawn(skull.gameObject, 8, 2).GetComponent<SkullBossController>();
		Engine.RunFrames(60);
		Assert.Equal(new Vector3(8, 2, 0), skull.transform.position);
		Assert.Empty(Engine.ActiveComponents<EnemyBulletFX>());

		Object.Destroy(wall);
		List<EnemyBulletFX> shots = new List<EnemyBulletFX>();
		Transform[] eyes = { skull.eye1, skull.eye2, skull.eye1 };
		while (shots.Count < 3 && Time.time < 3)
		{
			Engine.Frame();
			foreach (EnemyBulletFX shot in Engine.ActiveComponents<EnemyBulletFX>())
				if (!shots.Contains(shot))
				{
					Assert.Equal(eyes[shots.Count].position + new Vector3(0, 0, -0.5f), shot.transform.position);
					shots.Add(shot);
				}
		}
		Assert.Equal(3, shots.Count);
		// Facing left, the skull is turned round: its first eye is on its left.
		Assert.Equal(skull.transform.position.x - 0.5f, skull.eye1.position.x, 3);
		Assert.True(skull.transform.position.x < 7);
		Assert.True(Arena.RunUntil(() => Arena.HP < 100, 120));
		Assert.Equal(100 - (15 - 3), Arena.HP);
		// A shot that hits is gone at once, and its hit sound plays on where it hit.
		Assert.True(Arena.RunUntil(() => shots.Exists(s => s == null), 60));
		Assert.Contains(Engine.ActiveComponents<AudioSource>(), a => a.clip == LevelScene.BossBullet.audio.clip && a.isPlaying);
		ShootDeadAndWatch(skull.gameObject, "SkullEnemy");
	}
}
