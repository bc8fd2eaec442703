/*
 * Checks pickups in a level started through NewRun. Instant pickups change health, lives and the
 * key at once. Timed pickups sit in the inventory with a countdown and undo their effect when it
 * ends. Timed writes a shorter totalTime onto the pickup object it is given before that object is
 * picked. That object then keeps the shorter time for any later pick. NewRun.Seconds advances the
 * game clock, and the inventory names show which timed items are still running.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TimedBonusTests : GameTest
{
	// The example's timed bonus with a shorter time.
	static GameObject Timed<B>(GameObject prefab, float totalTime) where B : AbstractOverTimePickableActionBehaviour
	{
		// The component on the given object is changed, and the same object is returned for
		// NewRun.Pick.
		prefab.GetComponent<B>().totalTime = totalTime;
		return prefab;
	}

	/// <summary>
	/// Names are returned in inventory order, so the asserts also check item order.
	/// </summary>
	static string[] Names(GameManager gm) { return gm.inventory.Select(i => i.name).ToArray(); }

	[Fact]
	public void PickupsHealAddALifeGiveTheKeyAndRunATimedSwiftness()
	{
		GameManager gm = NewRun.Level(d => d.hitPoints = 95);
		MovementDetails movement = LevelScene.Player.GetComponent<RaycastCharacterController>().movement;
		NewRun.Pick(LevelScene.HealthDrop);
		NewRun.Pick(LevelScene.LevelUpDrop);
		NewRun.Pick(LevelScene.Key);
		NewRun.Pick(LevelScene.Swiftness);

		// From 95 hit points the health drop shows 105.
		Assert.Equal(new[] { "105", "4" }, new[] { gm.playerHealth.text, gm.playerLives.text });
		Assert.True(gm.hasKey);
		Assert.Equal(new[] { "Key", "Swiftness" }, Names(gm));
		// Swiftness sets drag to 6 while it runs; after it ends, drag is 1.15 again.
		Assert.Equal(6f, movement.drag);
		GameObject icon = gm.inventory[1];
		GameObject timer = icon.GetComponent<SwiftnessOverTime>().timer;
		Assert.Equal("10", timer.GetComponent<tk2dTextMesh>().text);
		// The timer sits at the icon's right edge: its x is the icon's x plus its world x scale.
		Assert.Equal(icon.transform.position.x + icon.transform.lossyScale.x, timer.transform.position.x);

		NewRun.Seconds(9.9f);
		Assert.Equal(new[] { "Key", "Swiftness" }, Names(gm));
		// 9.9 s keeps Swiftness running; 0.2 s more passes the 10 s shown on its timer.
		NewRun.Seconds(0.2f);
		Assert.Equal(1.15f, movement.drag);
		Assert.Equal(new[] { "Key" }, Names(gm));
		// The == check uses Unity's comparison, under which a destroyed object equals null.
		Assert.True(timer == null);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TimedItemsEndUnlessTheWornSetMatchesRestartWhenPickedAgainAndCloseUp()
	{
		GameManager gm = NewRun.Level(d => d.hitPoints = 40);
		WallDetails wall = LevelScene.Player.GetComponent<RaycastCharacterController>().wall;
		GameObject fog = GameObject.Find("Fog");
		// With both worn pieces in one set, the gold bonus stays active after the coin doubler
		// ends.
		gm.headCloth.GetComponent<WearableItem>().setName = gm.bodyCloth.GetComponent<WearableItem>().setName = "DRAGONSLAYER";
		NewRun.Pick(Timed<CoinValueDoubledOverTime>(LevelScene.CoinValueDoubled, 2));
		NewRun.Pick(Timed<RegenerationOverTime>(LevelScene.Regeneration, 2));
		NewRun.Pick(Timed<StickyHandsOverTime>(LevelScene.StickyHands, 2));
		GameObject vision = Timed<ClearVisionOverTime>(LevelScene.ClearVision, 4);
		NewRun.Pick(vision);
		Assert.Equal("ClearVision", Names(gm)[3]);
		Assert.False(fog.activeSelf);
		Assert.True(gm.activeBonuses.isGoldBonusActive);
		Assert.Equal(0f, wall.wallSlideGravityFactor);

		NewRun.Seconds(2.2f);
		Assert.Equal(new[] { "ClearVision" }, Names(gm));
		// The item left over moves to the first slot, 6 units below the upper-left corner.
		Assert.Equal(gm.upperLeftCorner.transform.position.y - 6, gm.inventory[0].transform.position.y);
		Assert.True(gm.activeBonuses.isGoldBonusActive);
		Assert.Equal(0.33f, wall.wallSlideGravityFactor);
		int healed = gm.HitPoints;
		// Regeneration raised 40 hit points by about 4 to 6 over its 2 seconds.
		Assert.InRange(healed, 44, 46);

		// Picking it again while it runs restarts its time: 2 s later it is still there, and it
		// ends 2 s after that.
		NewRun.Pick(vision);
		NewRun.Seconds(2);
		Assert.Single(gm.inventory);
		Assert.False(fog.activeSelf);
		NewRun.Seconds(2);
		Assert.Empty(gm.inventory);
		Assert.True(fog.activeSelf);
		Assert.Equal(healed, gm.HitPoints);

		NewRun.Pick(Timed<StoneSkinOverTime>(LevelScene.StoneSkin, 2));
		// Stone skin gives 150 hit points; when it ends they drop to 100, and a health drop then
		// leaves 100 unchanged.
		Assert.Equal(150, gm.HitPoints);
		NewRun.Seconds(2.2f);
		Assert.Equal(100, gm.HitPoints);
		NewRun.Pick(LevelScene.HealthDrop);
		Assert.Equal(100, gm.HitPoints);
		Assert.Empty(Engine.Exceptions);
	}
}
