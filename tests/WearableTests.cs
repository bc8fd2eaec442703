/*
 * Checks wearable items in the Level scene. StartLevel resets the player data and sets the level
 * before loading the scene, and keeps the new GameManager in gm. Drop puts a pickup next to the
 * player and runs frames until it is collected. Copy leaves one far away so that it is never
 * touched, and hands it to GameManager.AddInventoryItem instead. Hat and Armor take a set's first
 * and second prefab. The tests check worn pieces, stats, set bonuses, the exchange window and
 * item-level rolls.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WearableTests : GameTest
{
	/// <summary>
	/// This must be reassigned after every scene load, since each load builds a new manager.
	/// </summary>
	GameManager gm;

	void StartLevel(int level = 1)
	{
		LevelScene.Install();
		// The data is reset and the level set before the scene loads.
		PlayerGameData.Instance.Reset();
		PlayerGameData.Instance.level = level;
		Engine.LoadScene("Level");
		LevelScene.RunUntilBuilt();
		gm = LevelScene.Manager;
	}

	// A drop of the wearable next to the player: the pickup is pulled in and the physics hands it on.
	GameObject Drop(GameObject prefab)
	{
		// The drop is placed 1.5 units right of and 0.5 above the player, then given 30 frames to
		// be collected.
		GameObject drop = (GameObject)Object.Instantiate(prefab, LevelScene.Player.transform.position + new Vector3(1.5f, 0.5f, 0), Quaternion.identity);
		Engine.RunFrames(30);
		return drop;
	}

	// A copy of the example's pickup away from the player, so each roll gets fresh bonuses.
	static GameObject Copy(GameObject prefab) { return (GameObject)Object.Instantiate(prefab, new Vector3(500, 500, 0), Quaternion.identity); }

	static GameObject Hat(string set) { return LevelScene.WearableSets[set][0]; }
	static GameObject Armor(string set) { return LevelScene.WearableSets[set][1]; }

	static bool Shows(string text) { return Engine.ActiveComponents<tk2dTextMesh>().Exists(m => m.text == text); }

	[Fact]
	public void PickedWearablesAreWornOrExchangedAndPutBackOnTheNextLevel()
	{
		StartLevel();
		GameObject fog = GameObject.Find("Fog");
		GameObject fireBullet = Engine.Prefab("FireBullet");
		// The armor's item carries a fire bullet, which then shows up as a child of the pooled
		// player bullets.
		LevelScene.AdventurerArmor.GetComponent<WearablePickableObject>().pickableItem.GetComponent<WearableItem>().bullet = fireBullet;

		Drop(LevelScene.AdventurerArmor);
		Assert.Equal("ADVENTURER ARMOR", gm.bodyCloth.GetComponent<WearableItem>().itemName);
		Assert.Equal("AdventurerArmor", PlayerGameData.Instance.chestItem);
		// Armor also dresses both hands and legs with gloves and boots, and the second glove is
		// flipped.
		Assert.Equal(new[] { "AdventurerGlove(Clone)", "AdventurerGlove(Clone)", "AdventurerBoot(Clone)", "AdventurerBoot(Clone)" },
			new[] { gm.hand1Cloth.name, gm.hand2Cloth.name, gm.leg1Cloth.name, gm.leg2Cloth.name });
		Assert.True(gm.hand2Cloth.GetComponent<tk2dSprite>().FlipX);
		// Armor raises hit points to 110, and the hat raises them to 120 with defence 2. The full
		// Adventurer set shows its bonus message and clears the fog.
		Assert.Equal(110, gm.HitPoints);
		Assert.Equal("FireBullet(Clone)", gm.objectPoolManager.playerBullets.objStack[0].transform.GetChild(0).name);

		Drop(LevelScene.AdventurerHat);
		Assert.Equal("AdventurerHat", PlayerGameData.Instance.headItem);
		Assert.Equal(120, gm.HitPoints);
		Assert.Equal(2, PlayerGameData.Instance.defence);
		Assert.True(Shows("ADVENTURER SET BONUS ACTIVATED"));
		Assert.False(fog.activeSelf);

		// A second hat while one is worn: the game pauses on the exchange window until "TAKE IT" is clicked.
		GameObject oldHat = gm.headCloth;
		Drop(LevelScene.AdventurerHat);
		Assert.True(gm.exchangeWindow.activeSelf);
		Assert.Equal(0, Time.timeScale);
		// The exchange window shows the offered item's name under NewItem, title_box, itemName.
		Assert.Equal("ADVENTURER HAT", gm.exchangeWindow.transform.FindChild("NewItem").FindChild("title_box").FindChild("itemName").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(oldHat, gm.headCloth);
		LevelScene.Click(GameObject.Find("TakeItemButton").transform);
		// A frame runs after the click before the window closes and time resumes.
		Engine.Frame();
		Assert.False(gm.exchangeWindow.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.NotEqual(oldHat, gm.headCloth);
		// Trading an Adventurer hat for another leaves hit points at 120.
		Assert.Equal(120, gm.HitPoints);

		// The scene is reloaded without a reset, and the worn hat, armor and boots come back.
		Engine.LoadScene("Level");
		LevelScene.RunUntilBuilt();
		gm = LevelScene.Manager;
		Assert.Equal(new[] { "ADVENTURER HAT", "ADVENTURER ARMOR" }, new[] { gm.headCloth.GetComponent<WearableItem>().itemName, gm.bodyCloth.GetComponent<WearableItem>().itemName });
		Assert.Equal("AdventurerBoot(Clone)", gm.leg2Cloth.name);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SetBonusNeedsHeadAndBodyOfOneSet()
	{
		StartLevel();
		ActiveBonuses bonuses = gm.activeBonuses;
		// The flags run parallel to the sets: Knight gives attack, Dragonslayer gives gold and
		// Military gives armor.
		Func<bool>[] flags = { () => bonuses.isAttackBonusActive, () => bonuses.isGoldBonusActive, () => bonuses.isArmorBonusActive };
		string[] sets = { "KNIGHT", "DRAGONSLAYER", "MILITARY" };
		for (int i = 0; i < sets.Length; i++)
		{
			// Armor alone gives no bonus. The matching hat turns it on, and swapping in an
			// Adventurer hat turns it off again.
			gm.EquipNewItem(Armor(sets[i]));
			Assert.False(flags[i]());
			gm.EquipNewItem(Hat(sets[i]));
			Assert.True(flags[i]());
			gm.EquipNewItem(Hat("ADVENTURER"));
			Assert.False(flags[i]());
		}

		RaycastCharacterController controller = LevelScene.Player.GetComponent<RaycastCharacterController>();
		gm.EquipNewItem(Armor("WIZARD"));
		gm.EquipNewItem(Hat("WIZARD"));
		// The Wizard set sets drag to 6. The Assassin set brings drag back to 1.15 and sets
		// wall-slide gravity to 0, and breaking that set restores 0.33.
		Assert.Equal(6f, controller.movement.drag);
		gm.EquipNewItem(Armor("ASSASSIN"));
		gm.EquipNewItem(Hat("ASSASSIN"));
		Assert.Equal(1.15f, controller.movement.drag);
		Assert.Equal(0f, controller.wall.wallSlideGravityFactor);
		gm.EquipNewItem(Hat("ADVENTURER"));
		Assert.Equal(0.33f, controller.wall.wallSlideGravityFactor);

		gm.EquipNewItem(Armor("SKELETON"));
		gm.EquipNewItem(Hat("SKELETON"));
		gm.HitPoints = 50;
		Engine.RunFrames(95);
		// Over 95 frames the Skeleton set heals 50 to 51. Once the set is broken, 200 more frames
		// heal nothing.
		Assert.Equal(51, gm.HitPoints);
		gm.EquipNewItem(Hat("ADVENTURER"));
		Engine.RunFrames(200);
		Assert.Equal(51, gm.HitPoints);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ItemLevelIsThePlayersLevelOrOneBelow()
	{
		StartLevel(4);
		foreach (int level in new[] { 4, 2, 1 })
		{
			// The manager's level is set directly, overriding the 4 the level started with.
			gm.Level = level;
			for (int i = 0; i < 12; i++)
			{
				GameObject pickup = Copy(LevelScene.AdventurerHat);
				WearableItem item = pickup.GetComponentInChildren<WearableItem>();
				gm.AddInventoryItem(pickup);
				// A roll lands between max(1, level - 1) and level. Level 4 gives 3 or 4, level 2
				// gives 1 or 2, and level 1 always gives 1.
				Assert.InRange(item.itemLevel, Math.Max(1, level - 1), level);
				// The health bonus is 10 per item level, so a level-3 hat gives 30.
				Assert.Equal(10 * item.itemLevel, item.healthBonus);
			}
		}
	}
}
