using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The "Level" scene of a new game, built and settled, for the tests of the jobs played in it.</summary>
static class NewLevel
{
	public static GameObject Player { get { return LevelScene.Player; } }

	public static void Start(System.Action beforeLoad = null)
	{
		NewRun.Level(data => { if (beforeLoad != null) beforeLoad(); }, 3);
		Engine.RunFrames(30);
	}

	public static void Hold(string key, int frames)
	{
		Input.Press(key);
		Engine.RunFrames(frames);
		Input.Release(key);
	}
}

public class MovementTests : GameTest
{
	static GameObject Player { get { return NewLevel.Player; } }

	[Fact]
	public void PlayerLandsWalksJumpsAndCrouchesWithTheKeys()
	{
		List<CharacterState> states = new List<CharacterState>();
		NewLevel.Start();
		// Landed from the spawn point: the feet are on the floor below.
		RaycastHit floor;
		Assert.True(Physics.Raycast(Player.transform.position, Vector3.down, out floor, 5));
		Assert.Equal(floor.point.y, Player.collider.bounds.min.y, 3);
		float floorY = Player.transform.position.y;
		Player.GetComponent<RaycastCharacterController>().CharacterAnimationEvent += (state, previous) => states.Add(state);
		Engine.RunFrames(30);
		Assert.Equal(floorY, Player.transform.position.y);

		float x = Player.transform.position.x;
		NewLevel.Hold("right", 30);
		Assert.InRange(Player.transform.position.x - x, 2f, 3f);
		Engine.RunFrames(60);
		x = Player.transform.position.x;
		Engine.RunFrames(10);
		Assert.Equal(x, Player.transform.position.x);

		NewLevel.Hold("space", 10);
		Assert.True(Player.transform.position.y > floorY + 1);
		Engine.RunFrames(60);
		Assert.Equal(floorY, Player.transform.position.y, 3);

		CapsuleCollider capsule = Player.GetComponent<CapsuleCollider>();
		NewLevel.Hold("down", 10);
		Assert.Equal(new[] { CharacterState.WALKING, CharacterState.RUNNING, CharacterState.WALKING, CharacterState.IDLE, CharacterState.JUMPING, CharacterState.FALLING, CharacterState.IDLE, CharacterState.CROUCHING }, states);
		Assert.Equal(0.3f, capsule.radius);
		Assert.Equal(-0.2f, capsule.center.y);
		Engine.RunFrames(2);
		Assert.Equal(0.5f, capsule.radius);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Records the Die message a KillBox sends to the character.</summary>
	class DieCounter : MonoBehaviour
	{
		public int deaths;
		void Die() { deaths++; }
	}

	static T Block<T>(float x, float y, float width, float height) where T : Platform
	{
		GameObject g = new GameObject(typeof(T).Name);
		g.transform.position = new Vector3(x, y, 0);
		g.transform.localScale = new Vector3(width, height, 1);
		g.AddComponent<MeshRenderer>();
		g.AddComponent<BoxCollider>().size = new Vector3(1, 1, 4);
		return g.AddComponent<T>();
	}

	[Fact]
	public void PlatformsActOnTheCharacterTheirRaysTouch()
	{
		NewLevel.Start();
		Vector3 start = Player.transform.position;
		float x = start.x, floorY = start.y;

		// Passthrough: jumped through from below and stood on; dropped through while down is held.
		PassthroughPlatform pass = Block<PassthroughPlatform>(x, floorY + 1.2f, 2, 0.5f);
		NewLevel.Hold("space", 60);
		Assert.Equal(floorY + 1.2f + 0.25f + 0.8f, Player.transform.position.y, 3);
		NewLevel.Hold("down", 40);
		Engine.RunFrames(20);
		Assert.Equal(floorY, Player.transform.position.y, 3);
		Object.Destroy(pass.gameObject);

		// Brick: a head from below hides it (kept, not destroyed).
		Brick brick = Block<Brick>(x, floorY + 2.3f, 1, 1);
		brick.myCollider = brick.GetComponent<BoxCollider>();
		brick.myRenderer = brick.GetComponent<MeshRenderer>();
		NewLevel.Hold("space", 60);
		Assert.False(brick.myCollider.enabled);
		Assert.False(brick.myRenderer.enabled);
		Assert.True(brick);

		// Ladder (defaults): climbed from a walk, the character is put on its middle and keeps there.
		LadderCollider ladder = Block<LadderCollider>(x + 2, floorY + 0.7f, 1, 3);
		ladder.control = ladder.gameObject.AddComponent<LadderControl>();
		NewLevel.Hold("right", 20);
		NewLevel.Hold("up", 30);
		Assert.True(Player.transform.position.y > floorY + 1);
		Assert.Equal(x + 2, Player.transform.position.x, 3);

		// RespawnPoint: once stood on, Respawn puts the character there.
		RespawnPoint point = Block<RespawnPoint>(x + 3, floorY, 1, 1);
		point.respawnPositionOffset = new Vector3(0, 2, 0);
		Player.transform.position = new Vector3(x + 3, floorY + 2, 0);
		Engine.RunFrames(40);
		Player.transform.position = start;
		RespawnPoint.Respawn(Player.GetComponent<RaycastCharacterController>());
		Assert.Equal(new Vector3(x + 3, floorY + 2, 0), Player.transform.position);

		// KillBox: touched, it sends Die to the character.
		DieCounter counter = Player.AddComponent<DieCounter>();
		Block<KillBox>(x + 6, floorY, 1, 1);
		Player.transform.position = new Vector3(x + 6, floorY + 2, 0);
		Engine.RunFrames(40);
		Assert.True(counter.deaths > 0);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void JumpingOnAnEnemysHeadKillsItAndBouncesThePlayer()
	{
		NewLevel.Start();
		Vector3 start = Player.transform.position;
		GameObject enemy = (GameObject)Object.Instantiate(LevelScene.Enemy, start, Quaternion.identity);
		// Its head: a thin trigger on top with JumpOnHead, a child of the enemy.
		GameObject head = new GameObject("Head", typeof(BoxCollider), typeof(JumpOnHead));
		head.transform.parent = enemy.transform;
		head.transform.localPosition = new Vector3(0, 0.5f, 0);
		head.GetComponent<BoxCollider>().size = new Vector3(1, 0.2f, 4);
		head.collider.isTrigger = true;
		Player.transform.position = start + new Vector3(0, 3, 0);

		RaycastCharacterController controller = Player.GetComponent<RaycastCharacterController>();
		for (int frames = 0; controller.Velocity.y <= 0 && frames < 60; frames++)
			Engine.Frame();
		Assert.False(enemy.GetComponent<EnemyAsbtract>().isAlive);
		Assert.False(enemy.collider.enabled);
		Assert.Equal(1000, LevelScene.Manager.Score);
		Assert.InRange(controller.Velocity.y, 9f, 10f);
		Assert.Empty(Engine.Exceptions);
	}
}
