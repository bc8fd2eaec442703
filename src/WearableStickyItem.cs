/*
 * Swaps the player's wall slide gravity factor for the item's value while worn, and puts back the
 * startup player's value on removal; the controller scales gravity and terminal velocity by this
 * factor while sliding.
 */
using UnityEngine;

public class WearableStickyItem : WearableItem {

    private float baseWallGravity;
    private float itemWallGravity;
    private RaycastCharacterController playerController;
	// Use this for initialization
	void Awake()
    {
        playerController = GameManager.Instance.player.GetComponent<RaycastCharacterController>();
        if(GameManager.Instance.startupPlayerData != null)
        {
            // The base value is read once here, from the startup copy of the player when one
            // exists.
            baseWallGravity = GameManager.Instance.startupPlayerData.GetComponent<RaycastCharacterController>().wall.wallSlideGravityFactor;
        }
    }

    // Use this for initialization
	void Start()
    {
        setDescription = "NATURAL BORN WALL CLIMBER";
    }

    public override void EquipBonus()
    {
        playerController.wall.wallSlideGravityFactor = itemWallGravity;
    }

    public override void UnEquipBonus()
    {
        playerController.wall.wallSlideGravityFactor = baseWallGravity;
    }
}
