/*
 * Checks the player's shooting in a freshly started level. The first test fires a bullet from the
 * player bullet pool of 20 at an enemy. The first hit shows a damage popup and tints the enemy,
 * and the bullet goes back to the pool. A second shot with the attack bonus kills the enemy, which
 * pays 1000 score and drops one coin. A shot fired while turned left starts behind the player and
 * reaches a chest. The second test checks that one bullet spent on two overlapping vases disables
 * only one of them and is pooled once.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShootingTests : GameTest
{
	static GameObject Player { get { return NewLevel.Player; } }

	static List<string> Popups() { return Engine.ActiveComponents<PopupMessageScript>().ConvertAll(p => p.textMesh.text); }

	[Fact]
	public void BulletsWearAnEnemyDownAndItsKillPaysAndDropsLoot()
	{
		NewLevel.Start();
		GameManager manager = LevelScene.Manager;
		ObjectPool bullets = manager.objectPoolManager.playerBullets;
		GameObject enemy = (GameObject)Object.Instantiate(LevelScene.Enemy, Player.transform.position + new Vector3(3, 0, 0), Quaternion.identity);
		DestructableObject target = enemy.GetComponent<DestructableObject>();
		// The loot is narrowed to the normal items with these values, and the kill below expects
		// exactly one Coin.
		target.normalItemsCount = 1;
		target.normalDropChance = -1;
		target.rareItems.Clear();
		target.epicItems.Clear();
		Engine.RunFrames(2);
		// These are baselines, so the kill assertions compare relative counts rather than absolute
		// ones.
		int enemiesLeft = manager.enemyCurCount, kills = PlayerGameData.Instance.kills;

		NewLevel.Hold("left shift", 1);
		// One bullet is out of the 20-bullet pool; it is back, making 20 again, once it is
		// deactivated on the hit.
		Assert.Equal(19, bullets.objStack.Count);
		GameObject bullet = Engine.ActiveComponents<Bullet>()[0].gameObject;
		// Facing right, the bullet moves at +15 with its x scale mirrored to -1; the left shot
		// further down expects both signs flipped.
		Assert.Equal(15f, bullet.rigidbody.velocity.x);
		Assert.Equal(-1f, bullet.transform.localScale.x);
		Engine.RunFrames(25);
		Assert.Contains("-7", Popups());
		Assert.Equal(new Color(1, 0.5f, 0.5f, 1), enemy.GetComponent<tk2dSprite>().color);
		Assert.False(bullet.activeSelf);
		Assert.Equal(20, bullets.objStack.Count);
		// The first hit only damages the enemy, so it pays no score yet.
		Assert.Equal(0, manager.Score);

		// With the attack bonus, 7 * 1.2 = 8 more: 14 health is gone.
		manager.activeBonuses.isAttackBonusActive = true;
		NewLevel.Hold("left shift", 1);
		int frames = 0;
		// The wait is capped at 30 frames so that a missed kill fails the asserts instead of
		// looping forever.
		while (manager.Score == 0 && frames++ < 30)
			Engine.Frame();
		Assert.Contains("-8", Popups());
		Assert.Equal(1000, manager.Score);
		Assert.Equal("1000", manager.playerScore.text);
		Assert.Equal(enemiesLeft - 1, manager.enemyCurCount);
		Assert.Equal(kills + 1, PlayerGameData.Instance.kills);
		Assert.Single(Engine.ActiveComponents<Coin>());
		Assert.Equal(20, bullets.objStack.Count);

		// Turned left as it fires, the shot starts and flies left, past the quest giver's zone into the chest behind it.
		LevelScene.QuestGiver.transform.position = Player.transform.position - new Vector3(2.5f, 0, 0);
		tk2dSprite chest = ((GameObject)Object.Instantiate(LevelScene.Chest, LevelScene.QuestGiver.transform.position, Quaternion.identity)).GetComponent<tk2dSprite>();
		Engine.RunFrames(25);
		// Left is held only for the firing, so the shot's direction comes from the turn and the
		// player does not keep walking.
		Input.Press("left");
		NewLevel.Hold("left shift", 1);
		Input.Release("left");
		bullet = Engine.ActiveComponents<Bullet>()[0].gameObject;
		Assert.Equal(-15f, bullet.rigidbody.velocity.x);
		Assert.Equal(1f, bullet.transform.localScale.x);
		// The shot spawns on the left side of the player.
		Assert.True(bullet.transform.position.x < Player.transform.position.x);
		Engine.RunFrames(15);
		// The green channel dropping below 1 shows the chest's sprite was tinted by the hit.
		Assert.True(chest.color.g < 1);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ABulletIsSpentOnTheFirstThingItHits()
	{
		NewLevel.Start();
		ObjectPool bullets = LevelScene.Manager.objectPoolManager.playerBullets;
		// Two vases (7 health each, one shot) where one bullet enters both at once.
		Vector3 at = Player.transform.position + new Vector3(3, 0, 0);
		Collider[] vases = { ((GameObject)Object.Instantiate(LevelScene.Decoration, at, Quaternion.identity)).collider, ((GameObject)Object.Instantiate(LevelScene.Decoration, at, Quaternion.identity)).collider };
		NewLevel.Hold("left shift", 1);
		Engine.RunFrames(20);
		// Exactly one vase lost its collider, so the bullet was spent on one of them only.
		Assert.NotEqual(vases[0].enabled, vases[1].enabled);
		// Twenty distinct objects in a stack of 20 means the bullet was not pushed back twice.
		Assert.Equal(20, new HashSet<GameObject>(bullets.objStack).Count);
		Assert.Equal(20, bullets.objStack.Count);
	}
}
