/*
 * Runs traps and enemies in a small test arena built by Arena.Build. Arena.RunUntil runs frames
 * until a condition holds or a frame limit passes, and the tests assert it succeeded. The player's
 * hit points, controller velocity, lives and the shared fireball pool are then checked. Keys
 * pressed with Input.Press stay held until the end of a test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TrapTests : GameTest
{
	[Fact]
	public void CannonFireballAndSpikesHurtAndKnockBackThePlayer()
	{
		Arena.Build(3);
		Arena.Spawn(LevelScene.UpCannon, 6, 0, 90);
		Assert.True(Arena.RunUntil(() => Arena.HP < 100, 60));
		// A fireball costs 10 hit points and knocks the player left and up, away from the cannon
		// at x 6.
		Assert.Equal(90, Arena.HP);
		Assert.True(Arena.Controller.Velocity.x < 0 && Arena.Controller.Velocity.y > 0);
		Assert.True(GameManager.Instance.objectPoolManager.fireballs.objStack.TrueForAll(f => !f.activeSelf));

		// On the floor, whose top is at the player's feet (y -0.8).
		Arena.Spawn(LevelScene.Spikes, -3, -0.8f + LevelScene.Spikes.transform.localScale.y / 2);
		Input.Press(KeyCode.LeftArrow);
		Assert.True(Arena.RunUntil(() => Arena.HP < 90, 120));
		// Spikes cost 8 hit points and throw the player right and up at more than 9.
		Assert.Equal(90 - 8, Arena.HP);
		Assert.True(Arena.Controller.Velocity.x > 0 && Arena.Controller.Velocity.y > 9);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CannonsFireEveryTwoSecondsWithinFifteenUnitsWhereTheirRotationPoints()
	{
		Arena.Build(0);
		Arena.Spawn(LevelScene.CircleCannon, -6, 5);
		Arena.Spawn(LevelScene.StaticCannon, -3, 5);
		Arena.Spawn(LevelScene.StaticCannon, 0, 5, 90);
		Arena.Spawn(LevelScene.UpCannon, 3, 5, 90);
		Arena.Spawn(LevelScene.UpCannon, 6, 5, 180);
		Arena.Spawn(LevelScene.UpCannon, 9, 5, 270);
		// This cannon at x 16 never shows up in the expected volley.
		Arena.Spawn(LevelScene.UpCannon, 16, 0);
		// The expected firing directions are: the circle cannon at -6 fires four ways, the static
		// cannon at -3 fires left and right, and the static one at 0 turned 90 degrees fires down
		// and up. The single cannons at 3, 6 and 9, turned 90, 180 and 270 degrees, fire left,
		// down and right.
		string volley = "-3 left, -3 right, -6 down, -6 left, -6 right, -6 up, 0 down, 0 up, 3 left, 6 down, 9 right";
		// Each fireball is counted once per flight. It is dropped from the set when inactive, so a
		// pooled fireball that is reused counts again.
		HashSet<GameObject> flying = new HashSet<GameObject>();
		for (int frame = 1; frame <= 130; frame++)
		{
			Engine.Frame();
			List<string> fired = new List<string>();
			foreach (GameObject f in GameManager.Instance.objectPoolManager.fireballs.objStack)
			{
				if (f.activeSelf && flying.Add(f))
				{
					Vector3 v = f.rigidbody.velocity;
					// The cannon it left: they stand 3 apart.
					fired.Add(Mathf.Round(f.transform.position.x / 3) * 3 + " " + (v.y > 0 ? "up" : v.y < 0 ? "down" : v.x > 0 ? "right" : "left"));
				}
				if (!f.activeSelf) flying.Remove(f);
			}
			// The ordinal sort makes the list match the volley string whatever the pool order is.
			fired.Sort(string.CompareOrdinal);
			// Every fireball starts on frame 1 or frame 121, 120 frames apart, and no other frame
			// starts any.
			Assert.Equal(frame == 1 || frame == 121 ? volley : "", string.Join(", ", fired));
		}
	}

	[Fact]
	public void ShooterProjectilesHitTheHitBoxAndFallDownKillsThePlayerAndDestroysAnythingElse()
	{
		Arena.Build(0);
		GameObject projectile = Engine.Prefab("Projectile");
		// A bare prefab becomes a projectile by getting a trigger box collider and the Projectile
		// component.
		projectile.AddComponent<BoxCollider>().isTrigger = true;
		projectile.AddComponent<Projectile>();
		GameObject shooter = new GameObject("Shooter");
		shooter.transform.position = new Vector3(2, 0, 0);
		shooter.AddComponent<Shooter>().projectilePrefab = projectile;
		Assert.True(Arena.RunUntil(() => Arena.HP < 100, 240));
		// The first hit lands between 3.25 and 3.3 s of game time and costs 1 hit point. The
		// projectile is gone on the next frame.
		Assert.InRange(Time.time, 3.25f, 3.3f);
		Assert.Equal(99, Arena.HP);
		Engine.Frame();
		Assert.Empty(Engine.ActiveComponents<Projectile>());

		// The example's pit room, away below: a crate and then the player walking right drop through its floor gap.
		Transform room = Arena.Spawn(LevelScene.PitRoom, 0, -50).transform;
		Vector3 overGap = room.GetComponentInChildren<FallDown>().transform.position + new Vector3(0, 2 * LevelScene.Cell, 0);
		GameObject crate = Arena.Spawn(Arena.Body("Untagged", false), overGap.x, overGap.y);
		// The crate is destroyed through the gap without costing a life.
		Assert.True(Arena.RunUntil(() => crate == null, 120));
		Assert.Equal(3, GameManager.Instance.Lives);
		// The player starts one cell left of the gap and walks right into it. The fall costs a
		// life, restores 100 hit points and returns the player to the origin.
		Arena.Player.transform.position = overGap - new Vector3(LevelScene.Cell, 0, 0);
		Input.Press(KeyCode.RightArrow);
		Assert.True(Arena.RunUntil(() => GameManager.Instance.Lives == 2, 240));
		Assert.Equal(100, Arena.HP);
		Assert.Equal(Vector3.zero, Arena.Player.transform.position);
		// Walking into its kill box costs a life like the pit.
		Arena.Player.transform.position = room.GetComponentInChildren<KillBox>().transform.position + new Vector3(-LevelScene.Cell, 1, 0);
		Assert.True(Arena.RunUntil(() => GameManager.Instance.Lives == 1, 120));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PatrollerTurnsAtItsBoundsAndJumpingOnAnEnemysHeadKillsIt()
	{
		Arena.Build(0);
		GameObject patroller = Engine.Prefab("Patroller");
		patroller.AddComponent<BoxCollider>();
		SimpleEnemyCharacterInput patrol = patroller.AddComponent<SimpleEnemyCharacterInput>();
		patrol.speed = 0.5f;
		// The bounds work relative to the spawn point: spawned at -10, the walker turns at about
		// -13 and -7.
		patrol.LeftPosition = -3;
		patrol.RightPosition = 3;
		patroller.AddComponent<RaycastCharacterController>();
		Transform walker = Arena.Spawn(patroller, -10, -0.3f).transform;
		float min = -10, max = -10;
		for (int i = 0; i < 360; i++)
		{
			Engine.Frame();
			min = Mathf.Min(min, walker.position.x);
			max = Mathf.Max(max, walker.position.x);
		}
		Assert.InRange(min, -13.1f, -13);
		Assert.InRange(max, -7, -6.9f);

		// Its head is a child trigger with JumpOnHead.
		GameObject enemy = Arena.Spawn(LevelScene.Enemy, 3, 0);
		// Placed 3 units over the enemy, the player falls onto its head.
		Arena.Player.transform.position = new Vector3(3, 3, 0);
		Assert.True(Arena.RunUntil(() => PlayerGameData.Instance.kills == 1, 60));
		// The stomp bounces the player up faster than 9, kills the enemy and costs the player no
		// hit points.
		Assert.True(Arena.Controller.Velocity.y > 9);
		Assert.False(enemy.GetComponent<EnemyAsbtract>().isAlive);
		Assert.Equal(100, Arena.HP);
		Assert.Empty(Engine.Exceptions);
	}
}
