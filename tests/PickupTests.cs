using UnityEngine;
using Xunit;

public class PickupTests : GameTest
{
	static GameObject Player { get { return NewLevel.Player; } }

	[Fact]
	public void CoinWalkedIntoAddsScoreAndCoinsAndShowsThemOnTheHud()
	{
		NewLevel.Start();
		GameManager manager = LevelScene.Manager;
		// A solid coin dropped 6 units ahead: it falls onto the floor and waits there.
		GameObject coin = (GameObject)Object.Instantiate(LevelScene.Coin, Player.transform.position + new Vector3(6, 2, 0), Quaternion.identity);
		Engine.RunFrames(60);
		Assert.Equal(Player.collider.bounds.min.y + coin.collider.bounds.extents.y, coin.transform.position.y, 3);
		Assert.Equal(0, manager.Score);

		NewLevel.Hold("right", 90);
		Assert.Equal(100, manager.Score);
		Assert.Equal(1, manager.Coins);
		Assert.Equal("100", manager.playerScore.text);
		Assert.Equal("1", manager.playerCoins.text);

		// A hovering trigger coin worth 200, with the gold bonus on: twice 2 coins.
		manager.activeBonuses.isGoldBonusActive = true;
		GameObject gold = (GameObject)Object.Instantiate(LevelScene.Coin, Player.transform.position + new Vector3(-6, 0, 0), Quaternion.identity);
		gold.GetComponent<Coin>().coinValue = 200;
		gold.collider.isTrigger = true;
		gold.rigidbody.useGravity = false;
		NewLevel.Hold("left", 90);
		Assert.Equal(300, manager.Score);
		Assert.Equal(5, manager.Coins);
		Assert.Equal("300", manager.playerScore.text);
		Assert.Equal("5", manager.playerCoins.text);

		// A coin without a rigidbody is taken all the same, then removed.
		GameObject still = (GameObject)Object.Instantiate(LevelScene.Coin, Player.transform.position + new Vector3(6, 0, 0), Quaternion.identity);
		Object.DestroyImmediate(still.rigidbody);
		still.collider.isTrigger = true;
		NewLevel.Hold("right", 90);
		Assert.Equal(7, manager.Coins);
		Engine.RunFrames(150);
		Assert.True(still == null);
		Assert.Empty(Engine.Exceptions);
	}
}
