using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TrapTests : GameTest
{
	static GameObject Cannon<T>(float x, float y, float angle) where T : MonoBehaviour
	{
		GameObject g = Engine.Prefab(typeof(T).Name);
		g.AddComponent<MeshRenderer>();
		g.AddComponent<AudioSource>();
		T cannon = g.AddComponent<T>();
		System.Reflection.FieldInfo at = typeof(T).GetField("shootingPosition");
		if (at != null) at.SetValue(cannon, g.transform);
		return Arena.Spawn(g, x, y, angle);
	}

	[Fact]
	public void CannonFireballAndSpikesHurtAndKnockBackThePlayer()
	{
		Arena.Build(3);
		Cannon<ShootingUpObject>(6, 0, 90);
		Assert.True(Arena.RunUntil(() => Arena.HP < 100, 60));
		Assert.Equal(90, Arena.HP);
		Assert.True(Arena.Controller.Velocity.x < 0 && Arena.Controller.Velocity.y > 0);
		Assert.True(GameManager.Instance.objectPoolManager.fireballs.objStack.TrueForAll(f => !f.activeSelf));

		Arena.Block(-3, -0.6f, 1, 0.4f, typeof(Spikes));
		Input.Press(KeyCode.LeftArrow);
		Assert.True(Arena.RunUntil(() => Arena.HP < 90, 120));
		Assert.Equal(90 - 8, Arena.HP);
		Assert.True(Arena.Controller.Velocity.x > 0 && Arena.Controller.Velocity.y > 9);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CannonsFireEveryTwoSecondsWithinFifteenUnitsWhereTheirRotationPoints()
	{
		Arena.Build(0);
		Cannon<ShootingByCircleObject>(-6, 5, 0);
		Cannon<ShootingStaticObject>(-3, 5, 0);
		Cannon<ShootingStaticObject>(0, 5, 90);
		Cannon<ShootingUpObject>(3, 5, 90);
		Cannon<ShootingUpObject>(6, 5, 180);
		Cannon<ShootingUpObject>(9, 5, 270);
		Cannon<ShootingUpObject>(16, 0, 0);
		string volley = "-3 left, -3 right, -6 down, -6 left, -6 right, -6 up, 0 down, 0 up, 3 left, 6 down, 9 right";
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
			fired.Sort(string.CompareOrdinal);
			Assert.Equal(frame == 1 || frame == 121 ? volley : "", string.Join(", ", fired));
		}
	}

	[Fact]
	public void ShooterProjectilesHitTheHitBoxAndFallDownKillsThePlayerAndDestroysAnythingElse()
	{
		Arena.Build(0, 3);
		GameObject projectile = Engine.Prefab("Projectile");
		projectile.AddComponent<BoxCollider>().isTrigger = true;
		projectile.AddComponent<Projectile>();
		GameObject shooter = new GameObject("Shooter");
		shooter.transform.position = new Vector3(2, 0, 0);
		shooter.AddComponent<Shooter>().projectilePrefab = projectile;
		Assert.True(Arena.RunUntil(() => Arena.HP < 100, 240));
		Assert.InRange(Time.time, 3.25f, 3.3f);
		Assert.Equal(99, Arena.HP);
		Engine.Frame();
		Assert.Empty(Engine.ActiveComponents<Projectile>());

		Arena.Block(0, -8, 40, 1, typeof(FallDown));
		GameObject crate = Arena.Spawn(Arena.Body("Untagged", false), 6, 0);
		Assert.True(Arena.RunUntil(() => crate == null, 120));
		Assert.Equal(3, GameManager.Instance.Lives);
		Input.Press(KeyCode.RightArrow);
		Assert.True(Arena.RunUntil(() => GameManager.Instance.Lives == 2, 240));
		Assert.Equal(100, Arena.HP);
		Assert.Equal(Vector3.zero, Arena.Player.transform.position);
		// A kill box on the way costs a life like the pit.
		Arena.Block(1.5f, 0, 1, 1, typeof(KillBox));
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
		Arena.Player.transform.position = new Vector3(3, 3, 0);
		Assert.True(Arena.RunUntil(() => PlayerGameData.Instance.kills == 1, 60));
		Assert.True(Arena.Controller.Velocity.y > 9);
		Assert.False(enemy.GetComponent<EnemyAsbtract>().isAlive);
		Assert.Equal(100, Arena.HP);
		Assert.Empty(Engine.Exceptions);
	}
}
