// The Level scene's loot as the editor holds it: the drops, the timed bonuses and the wearable sets,
// the loot lists of vases, chests and enemies, and the start room's hint sign.
using System.Collections.Generic;
using UnityEngine;

public static partial class LevelScene
{
	public static GameObject HealthDrop, LevelUpDrop, Swiftness, ClearVision, CoinValueDoubled, Regeneration, StickyHands, StoneSkin;
	/// <summary>Each wearable set's hat and armour by set name (the names GameManager's achievements read).</summary>
	public static readonly Dictionary<string, GameObject[]> WearableSets = new Dictionary<string, GameObject[]>();
	/// <summary>The rare loot of vases, chests and enemies: the health drop and every timed bonus.</summary>
	static readonly List<GameObject> RareLoot = new List<GameObject>();
	/// <summary>The epic loot of chests and enemies: every set's hat and armour.</summary>
	static readonly List<GameObject> EpicLoot = new List<GameObject>();

	/// <summary>The drops, timed bonuses and wearable sets with their Resources paths; needs Timer and PopupMessage.</summary>
	static void MakeLoot()
	{
		HealthDrop = Drop<HealthDrop>("HealthDrop", "HEALTH");
		LevelUpDrop = Drop<LevelUpDrop>("LevelUpDrop", "EXTRA LIFE");
		// Each timed bonus carries the set whose full wear keeps it on when its time is up.
		DamageBoost = TimedBonus<NormalPickableObject, DamageBoostOverTime>("DamageBoost", "DAMAGE BOOST", "KNIGHT");
		ClearVision = TimedBonus<NormalPickableObject, ClearVisionOverTime>("ClearVision", "CLEAR VISION", "ADVENTURER");
		CoinValueDoubled = TimedBonus<NormalPickableObject, CoinValueDoubledOverTime>("CoinValueDoubled", "DOUBLE GOLD", "DRAGONSLAYER");
		Regeneration = TimedBonus<NormalPickableObject, RegenerationOverTime>("Regeneration", "REGENERATION", "SKELETON");
		StickyHands = TimedBonus<NormalPickableObject, StickyHandsOverTime>("StickyHands", "STICKY HANDS", "ASSASSIN");
		StoneSkin = TimedBonus<NormalPickableObject, StoneSkinOverTime>("StoneSkin", "STONE SKIN", "MILITARY");
		Swiftness = TimedBonus<SwiftnessDrop, SwiftnessOverTime>("Swiftness", "SWIFTNESS", "WIZARD");
		RareLoot.Clear();
		RareLoot.AddRange(new[] { HealthDrop, DamageBoost, ClearVision, CoinValueDoubled, Regeneration, StickyHands, StoneSkin, Swiftness });

		WearableSets.Clear();
		WearableSet<WearableItemAdventurer>("Adventurer", "ADVENTURER");
		WearableSet<WearableItemDamage>("Knight", "KNIGHT");
		WearableSet<WearableItemGoldBonus>("Dragonslayer", "DRAGONSLAYER");
		WearableSet<WearableItemMilitary>("Military", "MILITARY");
		WearableSet<WearableItemSkeleton>("Skeleton", "SKELETON");
		WearableSet<WearableItemSpeed>("Wizard", "WIZARD");
		WearableSet<WearableStickyItem>("Assassin", "ASSASSIN");
		AdventurerHat = WearableSets["ADVENTURER"][0];
		AdventurerArmor = WearableSets["ADVENTURER"][1];
		EpicLoot.Clear();
		foreach (GameObject[] set in WearableSets.Values)
			EpicLoot.AddRange(set);
	}

	/// <summary>A drop that acts when taken and shows its name.</summary>
	static GameObject Drop<T>(string name, string itemName) where T : NormalPickableObject
	{
		T drop = Pickup<T>(name, PickableObject.PickableType.DISAPPEAR_IMMEDIATE);
		drop.itemName = itemName;
		drop.popupMessage = PopupMessage;
		return drop.gameObject;
	}

	/// <summary>A pickup that goes to the inventory and runs its bonus for 10 s under a HUD timer; saved runs load it from Items/.</summary>
	static GameObject TimedBonus<P, B>(string name, string itemName, string setName) where P : PickableObject where B : AbstractOverTimePickableActionBehaviour
	{
		P pickup = Pickup<P>(name, PickableObject.PickableType.DISAPPEAR_OVER_TIME);
		NormalPickableObject shown = pickup as NormalPickableObject;
		if (shown != null)
		{
			shown.itemName = itemName;
			shown.popupMessage = PopupMessage;
		}
		B overTime = Add<B>(pickup.gameObject);
		overTime.totalTime = 10;
		overTime.timer = Timer;
		overTime.setName = setName;
		Engine.ResourceFiles["Items/" + name] = pickup.gameObject;
		return pickup.gameObject;
	}

	/// <summary>A set's hat and armour (with its glove and boot), each item of the set's bonus class, under the paths GameManager loads worn items from.</summary>
	static void WearableSet<T>(string name, string setName) where T : WearableItem
	{
		GameObject hat = Wearable<T>(name + "Hat", WearableItem.WearableType.HAT, setName + " HAT", setName);
		GameObject armor = Wearable<T>(name + "Armor", WearableItem.WearableType.ARMOR, setName + " ARMOR", setName);
		WearableItem item = armor.GetComponentInChildren<WearableItem>();
		Add<tk2dSprite>(item.gloves = Engine.Prefab(name + "Glove"));
		Add<tk2dSprite>(item.legs = Engine.Prefab(name + "Boot"));
		Engine.ResourceFiles["Wearable/Head/" + hat.name] = hat;
		Engine.ResourceFiles["Wearable/Chest/" + armor.name] = armor;
		WearableSets[setName] = new[] { hat, armor };
	}

	/// <summary>The hint sign beside the start room's spawn point: its window shows while the player stands at it.</summary>
	static void MakeHintSign()
	{
		Vector3 at = StartRoom.GetComponent<RoomInfo>().spawnPoint.transform.localPosition + new Vector3(Cell, 0, 0);
		GameObject sign = Child("HintSign", StartRoom.transform, at.x, at.y);
		sign.transform.localScale = new Vector3(Cell, Cell, 1);
		Add<tk2dSprite>(sign);
		Box(sign, 1, 1, 4, true);
		ExplaineScript hint = Add<ExplaineScript>(sign);
		hint.thisTransform = sign.transform;
		hint.exlamationIcon = Child("ExclamationIcon", sign.transform, 0, 0.75f);
		hint.tiledIconSprite = Add<tk2dSprite>(hint.exlamationIcon);
		hint.questWindow = Child("HintWindow", sign.transform, 0, 1.5f, -3);
		Text("HintText", hint.questWindow.transform, 0, 0, "SHOOT VASES, CHESTS AND ENEMIES FOR LOOT. THE KEY OPENS THE DOOR");
		hint.questWindow.SetActive(false);
	}
}
