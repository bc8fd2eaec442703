/*
 * Swaps the player's wall-slide gravity factor for the item's value while active. On expiry it
 * restores the startup value, unless the worn body and head items both belong to this item's set.
 */
using UnityEngine;

public class StickyHandsOverTime : AbstractOverTimePickableActionBehaviour 
{
	float baseWallGravity;
	float itemWallGravity;
	RaycastCharacterController playerController;

	void Awake()
	{
		playerController = GameManager.Instance.player.GetComponent<RaycastCharacterController>();

		if (GameManager.Instance.startupPlayerData != null)
		{
			// Without startup data, baseWallGravity stays 0, and that is the value expiry
			// restores.
			baseWallGravity = GameManager.Instance.startupPlayerData.GetComponent<RaycastCharacterController>().wall.wallSlideGravityFactor;		
		}
	}

	public override void OnBeginAction()
	{
		playerController.wall.wallSlideGravityFactor = itemWallGravity;
	}

	public override void OnElapsedAction()
	{
		if(GameManager.Instance.bodyCloth.GetComponent<WearableItem>().setName == GameManager.Instance.headCloth.GetComponent<WearableItem>().setName && GameManager.Instance.headCloth.GetComponent<WearableItem>().setName == setName)
		{
			return;
		}

		playerController.wall.wallSlideGravityFactor = baseWallGravity;
	}

}
