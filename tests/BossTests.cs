using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BossTests : GameTest
{
	/// <summary>A boss prefab that bullets can kill; its animator starts as the boss's animator controller does: alive and moving.</summary>
	static T Boss<T>(bool flying) where T : MonoBehaviour
	{
		GameObject g = Arena.Body("enemy", flying, 1.6f, 1.8f);
		Animator animator = g.AddComponent<Animator>();
		animator.SetBool("isAlive", true);
		animator.SetBool("isMoving", true);
		DestructableObject d = g.AddComponent<DestructableObject>();
		d.popupMessage = LevelScene.PopupMessage;
		d.normalItems = d.rareItems = d.epicItems = new List<GameObject>();
		d.enemySprite = new List<tk2dSprite>();
		T boss = g.AddComponent<T>();
		typeof(T).GetField("animator").SetValue(boss, animator);
		return boss;
	}

	/// <summary>The player walks right shooting the boss dead: isAlive is false, and for the 2 s it stays it runs, fires and hurts no more.</summary>
	static void ShootDeadAndWatch(GameObject boss)
	{
		Input.Press(KeyCode.RightArrow);
		Input.Press(KeyCode.LeftShift);
		Assert.True(Arena.RunUntil(() => !boss.collider.enabled, 120));
		Input.Release(KeyCode.RightArrow);
		Input.Release(KeyCode.LeftShift);
		Assert.False(boss.GetComponent<Animator>().GetBool("isAlive"));
		List<EnemyBulletFX> shots = Engine.ActiveComponents<EnemyBulletFX>();
		int hp = Arena.HP;
		for (int i = 0; i < 110; i++)
		{
			Engine.Frame();
			Assert.Equal(0, boss.rigidbody.velocity.x);
			Assert.All(Engine.ActiveComponents<EnemyBulletFX>(), s => Assert.Contains(s, shots));
		}
		if (shots.Count == 0) Assert.Equal(hp, Arena.HP);
		Assert.Empty(Engine.Exceptions);
	}

	static Transform Point(Component parent, float x, float y)
	{
		Transform t = Engine.Prefab("Point", parent.transform).transform;
		t.localPosition = new Vector3(x, y, 0);
		return t;
	}

	[Fact]
	public void RazorChargesTurnsAtPlayerAndLedgeThenStandsFacingThePlayerAndShootsBothGuns()
	{
		Arena.Build(3, 10);
		RazorBossController razor = Boss<RazorBossController>(false);
		razor.speed = 5;
		razor.bullet = Arena.Bullet<EnemyBulletFX>();
		razor.gun1Transform = Point(razor, 0.8f, 0.3f);
		razor.gun2Transform = Point(razor, 0.8f, -0.3f);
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

		// The animation's event.
		boss.SendMessage("Shoot");
		List<EnemyBulletFX> shots = Engine.ActiveComponents<EnemyBulletFX>();
		Assert.Equal(2, shots.Count);
		Assert.All(shots, s => Assert.Equal(-15, s.rigidbody.velocity.x));
		int hp = Arena.HP;
		Assert.True(Arena.RunUntil(() => Arena.HP < hp, 60));
		Assert.Equal(hp - (15 - 3), Arena.HP);
		ShootDeadAndWatch(boss);
	}

	[Fact]
	public void YettiRunsOnlyWithinFifteenUnitsAndHitsForDamageLessDefenceButAtLeastFive()
	{
		Arena.Build(18);
		YettiBossController yetti = Boss<YettiBossController>(false);
		yetti.runningAudioSource = yetti.roarAudioSource = yetti.audio;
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
		ShootDeadAndWatch(boss);
	}

	[Fact]
	public void SkullFliesAtThePlayerInSightAndFiresFromEachEyeInTurn()
	{
		Arena.Build(3);
		SkullBossController skull = Boss<SkullBossController>(true);
		skull.rigidbody.drag = 3;
		skull.bullet = Arena.Bullet<EnemyBulletFX>();
		skull.eye1 = Point(skull, 0.5f, 0.3f);
		skull.eye2 = Point(skull, -0.5f, 0.3f);
		skull.flyingAudioSource = skull.shootAudioSource = skull.audio;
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
		ShootDeadAndWatch(skull.gameObject);
	}
}
