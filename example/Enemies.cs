// The Level scene's enemies: every enemy class named as the quests count kills, their bullets,
// the bosses (in their rooms and as minibosses) and the bosses' animator events.
using UnityEngine;

public static partial class LevelScene
{
	public static GameObject EnemyBullet, MeleeEnemy2, MeleeEnemy3, ShootingEnemy1, ShootingEnemy2, ShootingEnemy3, Bat, ShootingBat;
	/// <summary>The bosses as minibosses: their own prefabs, with the enemies' loot instead of the key.</summary>
	public static GameObject RazorEnemy, SkullEnemy, YettiEnemy;

	/// <summary>Makes the enemy bullets, every enemy (Enemy is MeleeEnemy1) and the minibosses.</summary>
	static void MakeEnemies()
	{
		EnemyBullet = Shot<EnemyBullet, tk2dSprite>("EnemyBullet", "enemyBullet", 0.3f, 0.3f);
		BossBullet = Shot<EnemyBulletFX, AudioSource>("BossBullet", "enemyBullet", 0.3f, 0.3f);
		BossBullet.audio.clip = Clip("BossBulletHit");

		Enemy = Melee<EnemyGroungJumpingNew>("MeleeEnemy1", "BERSERKER");
		MeleeEnemy2 = EnemyPrefab<EnemyGroundJumping>("MeleeEnemy2", "SKELETON KNIGHT", false).gameObject;
		MeleeEnemy3 = Melee<EnemyGroungJumpingNew>("MeleeEnemy3", "MUMMY");

		EnemyGroundShootingNew archer = EnemyPrefab<EnemyGroundShootingNew>("ShootingEnemy1", "ORC ARCHER", false);
		Animations(archer);
		archer.enemyBullet = EnemyBullet;
		ShootingEnemy1 = archer.gameObject;
		ShootingEnemy2 = EnemyPrefab<EnemyGroundShooting>("ShootingEnemy2", "SKELETON MAGE", false).gameObject;
		ShootingEnemy2.GetComponent<EnemyGroundShooting>().enemyBullet = EnemyBullet;
		EnemyGroundShootingDirected mage = EnemyPrefab<EnemyGroundShootingDirected>("ShootingEnemy3", "MAGE", false);
		Animations(mage);
		mage.enemyBullet = EnemyBullet;
		ShootingEnemy3 = mage.gameObject;

		Bat = EnemyPrefab<EnemyFlying>("Bat", "BAT", true).gameObject;
		// Named for the bat quest too: a bat that fires round itself.
		EnemyFlyingShootingCircle circle = EnemyPrefab<EnemyFlyingShootingCircle>("ShootingBat", "SHOOTING BAT", true);
		circle.bullet = EnemyBullet;
		circle.shootAudioSource = circle.audio;
		circle.attackSpeed = 2;
		circle.shootPosition = Child("ShootPosition", circle.transform).transform;
		ShootingBat = circle.gameObject;

		RazorEnemy = Miniboss(Razor(BossPrefab<RazorBossController>("Razor", false)));
		SkullEnemy = Miniboss(Skull(BossPrefab<SkullBossController>("Skull", true)));
		YettiEnemy = Miniboss(Yetti(BossPrefab<YettiBossController>("Yetti", false)));
	}

	/// <summary>LevelBuilder's enemy lists by difficulty band (stages 1-3, 4-7, 8-11, 12 on), each holding the enemies its stages' quests name.</summary>
	static void FillEnemyLists(LevelBuilder builder)
	{
		builder.enemyPrefabs.AddRange(new[] { Enemy, ShootingEnemy1, Bat });
		// The mage comes in early with the skeletons.
		builder.hardEnemyPrefabs.AddRange(new[] { MeleeEnemy2, ShootingEnemy2, ShootingEnemy3, Bat, ShootingBat });
		builder.nightmareEnemyPrefabs.AddRange(new[] { MeleeEnemy3, ShootingEnemy3, Bat, ShootingBat });
		builder.ultraNightmareEnemyPrefabs.AddRange(new[] { MeleeEnemy2, MeleeEnemy3, ShootingEnemy2, ShootingEnemy3, Bat, ShootingBat });
		builder.hardBossEnemyPrefabs.Add(YettiEnemy);
		builder.nightmareBossEnemyPrefabs.Add(RazorEnemy);
		builder.ultraNightmaredBossEnemyPrefabs.AddRange(new[] { RazorEnemy, YettiEnemy, SkullEnemy });
	}

	/// <summary>An enemy: a destructible with the enemies' loot, a rigidbody and its script. A ground enemy's box is as tall as the player, standing where its sprite stands, with a head to jump on.</summary>
	static T EnemyPrefab<T>(string name, string enemyName, bool flying) where T : EnemyAsbtract
	{
		DestructableObject enemy = Destructible(name, "enemy", 1, 14, 1000);
		GameObject g = enemy.gameObject;
		BoxCollider box = g.GetComponent<BoxCollider>();
		box.isTrigger = flying;
		Rigidbody body = g.AddComponent<Rigidbody>();
		body.useGravity = !flying;
		if (flying)
			body.drag = 1;
		else
		{
			box.size = new Vector3(1, 1.6f, 1);
			box.center = new Vector3(0, 0.3f, 0);
			// Clear of a player standing beside it, so only a jump reaches it.
			GameObject head = Child("Head", g.transform, 0, 1.25f);
			Box(head, 0.8f, 0.2f, 1, true);
			Add<JumpOnHead>(head);
		}
		Add<tk2dSpriteAnimator>(g);
		EnemyLoot(enemy);
		T script = Add<T>(g);
		script.enemyName = enemyName;
		script.shootAudio = Clip(name + "Attack");
		script.walkAudio = Clip(name + "Walk");
		return script;
	}

	static GameObject Melee<T>(string name, string enemyName) where T : EnemyGroungJumpingNew
	{
		T melee = EnemyPrefab<T>(name, enemyName, false);
		melee.anim = melee.gameObject.AddComponent<Animation>();
		melee.idleAnimName = "Idle";
		melee.attackAnimName = "Attack";
		melee.walkAnimName = "Walk";
		melee.jumpAnimName = "Jump";
		return melee.gameObject;
	}

	static void Animations(EnemyGroundShootingNew shooter)
	{
		shooter.anim = shooter.gameObject.AddComponent<Animation>();
		shooter.idleAnimName = "Idle";
		shooter.attackAnimName = "Attack";
		shooter.walkAnimName = "Walk";
		shooter.jumpAnimName = "Jump";
	}

	/// <summary>A boss named as the quests count it, with its animator (starting alive and moving) and the animator's events.
	/// Its art is a mesh, not a tk2d sprite, so LevelBuilder stands it higher and it drops onto the floor.</summary>
	static T BossPrefab<T>(string name, bool flying) where T : MonoBehaviour
	{
		DestructableObject boss = Destructible(name + "Enemy", "enemy", 1, 21, 5000);
		Object.DestroyImmediate(boss.GetComponent<tk2dSprite>());
		boss.gameObject.AddComponent<MeshRenderer>();
		BoxCollider box = boss.GetComponent<BoxCollider>();
		box.size = new Vector3(1.6f, 1.8f, 1);
		box.isTrigger = flying;
		Rigidbody body = boss.gameObject.AddComponent<Rigidbody>();
		body.useGravity = !flying;
		body.drag = flying ? 3 : 0;
		Animator animator = boss.gameObject.AddComponent<Animator>();
		animator.SetBool("isAlive", true);
		animator.SetBool("isMoving", true);
		Add<BossAnimatorEvents>(boss.gameObject).animator = animator;
		T controller = Add<T>(boss.gameObject);
		typeof(T).GetField("animator").SetValue(controller, animator);
		return controller;
	}

	static GameObject Miniboss(MonoBehaviour boss)
	{
		EnemyLoot(boss.GetComponent<DestructableObject>());
		return boss.gameObject;
	}

	static RazorBossController Razor(RazorBossController razor)
	{
		razor.bullet = BossBullet;
		razor.gun1Transform = Child("Gun1", razor.transform, 0.8f, 0.3f).transform;
		razor.gun2Transform = Child("Gun2", razor.transform, 0.8f, -0.3f).transform;
		razor.shootAudio = Clip("RazorShot");
		razor.GetComponent<BossAnimatorEvents>().shootTime = 0.5f;
		return razor;
	}

	static SkullBossController Skull(SkullBossController skull)
	{
		skull.bullet = BossBullet;
		skull.eye1 = Child("Eye1", skull.transform, 0.5f, 0.3f).transform;
		skull.eye2 = Child("Eye2", skull.transform, -0.5f, 0.3f).transform;
		skull.flyingAudioSource = skull.shootAudioSource = skull.audio;
		skull.flyingClip = Clip("SkullFlying");
		skull.attackClip = Clip("SkullAttack");
		return skull;
	}

	static YettiBossController Yetti(YettiBossController yetti)
	{
		yetti.runningAudioSource = yetti.roarAudioSource = yetti.audio;
		yetti.runningClip = Clip("YettiRunning");
		yetti.runningRoarClip = Clip("YettiRunningRoar");
		yetti.attackingRoarClip = Clip("YettiAttackingRoar");
		return yetti;
	}
}

/// <summary>
/// What a boss's animator controller does with the bools its script sets: the standing clip's Shoot
/// event (the Razor's) once per standing phase, and OnBossDeath at the end of the death clip.
/// </summary>
public class BossAnimatorEvents : MonoBehaviour
{
	public Animator animator;
	/// <summary>Seconds into the standing clip of its Shoot event; 0 where that clip has none.</summary>
	public float shootTime;
	public float deathLength = 1;

	float standing, dead;

	void Update()
	{
		if (!animator.GetBool("isAlive"))
		{
			float before = dead;
			dead += Time.deltaTime;
			if (before < deathLength && dead >= deathLength)
				SendMessage("OnBossDeath");
		}
		else if (!animator.GetBool("isMoving"))
		{
			float before = standing;
			standing += Time.deltaTime;
			if (shootTime > 0 && before < shootTime && standing >= shootTime)
				SendMessage("Shoot");
		}
		else
			standing = 0;
	}
}
