/*
 * Raises the player's drag while the set is worn and restores the startup player's drag when it
 * comes off.
 */
using UnityEngine;

public class WearableItemSpeed : WearableItem {

    private float dragOnStartup;
    private MovementDetails md;
    private float dragOnBonus = 6f;

	// Use this for initialization
	void Start () {
        setDescription = "MOVEMENT SPEED INCREASED";
    }

    public override void EquipBonus()
    {
        md = GameManager.Instance.player.GetComponent<RaycastCharacterController>().movement;
        dragOnStartup = GameManager.Instance.startupPlayerData.GetComponent<RaycastCharacterController>().movement.drag;
        md.drag = dragOnBonus;
    }
    
    public override void UnEquipBonus()
    {
        // md is set only by EquipBonus, so an unequip without an earlier equip changes nothing.
        if (md != null)
        {
            md.drag = dragOnStartup;
        }
    }
}
