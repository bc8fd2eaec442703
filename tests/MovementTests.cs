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

	[Fact]
	public void PlatformsActOnTheCharacterTheirRaysTouch()
	{
		NewLevel.Start();
		// The example's ladder room, away below the level; the character is put on its floor beside each platform.
		Transform room = ((GameObject)Object.Instantiate(LevelScene.LadderRoom, new Vector3(0, -60, 0), Quaternion.identity)).transform;
		float floorY = 0;
		System.Action<float> put = x =>
		{
			Player.transform.position = new Vector3(x, room.position.y - 3, 0);
			Engine.RunFrames(20);
			floorY = Player.transform.position.y;
		};

		// Passthrough: jumped through from below and stood on; dropped through while down is held.
		PassthroughPlatform pass = room.GetComponentInChildren<PassthroughPlatform>();
		put(pass.transform.position.x);
		NewLevel.Hold("space", 60);
		Assert.Equal(pass.collider.bounds.max.y + 0.8f, Player.transform.position.y, 3);
		NewLevel.Hold("down", 40);
		Engine.RunFrames(20);
		Assert.Equal(floorY, Player.transform.position.y, 3);

		// Brick: a head from below hides it (kept, not destroyed).
		Brick brick = room.GetComponentInChildren<Brick>();
		put(brick.transform.position.x);
		NewLevel.Hold("space", 60);
		Assert.False(brick.myCollider.enabled);
		Assert.False(brick.myRenderer.enabled);
		Assert.True(brick);

		// The brick that goes on touch: walked into, it is gone.
		GameObject crumbling = room.FindChild("CrumblingBrick").gameObject;
		put(crumbling.transform.position.x - LevelScene.Cell);
		NewLevel.Hold("right", 30);
		Assert.False(crumbling);

		// Ladder: climbed from a walk, the character is put on its middle and comes out standing on the top step.
		TopStepPlatform top = room.GetComponentInChildren<TopStepPlatform>();
		put(top.transform.position.x + LevelScene.Cell);
		NewLevel.Hold("left", 20);
		NewLevel.Hold("up", 150);
		Engine.RunFrames(30);
		Assert.Equal(top.collider.bounds.max.y + 0.8f, Player.transform.position.y, 3);
		Assert.Equal(top.transform.position.x, Player.transform.position.x, 3);

		// RespawnPoint: once stood on, Respawn puts the character there.
		RespawnPoint point = room.GetComponentInChildren<RespawnPoint>();
		Player.transform.position = point.transform.position + new Vector3(0, 2, 0);
		Engine.RunFrames(40);
		Player.transform.position = Vector3.zero;
		RespawnPoint.Respawn(Player.GetComponent<RaycastCharacterController>());
		Assert.Equal(point.transform.position + point.respawnPositionOffset, Player.transform.position);
		Assert.Empty(Engine.Exceptions);
	}
}
