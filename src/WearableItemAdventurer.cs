/*
 * Hides the scene object named Fog while the set is worn and shows it again on unequip.
 */
using UnityEngine;

public class WearableItemAdventurer : WearableItem {

    private GameObject Fog;
	// Use this for initialization
	void Start () {
        setDescription = "YOU CAN SEE MUCH FURTHER NOW!";
	}

    public override void EquipBonus()
    {
        Fog = GameObject.Find("Fog");
        // Only an active Fog can be found, and nothing happens when there is none.
        if(Fog != null)
        {
            Fog.SetActive(false);
        }

        Debug.Log("Set Equipped!");
	}
    
    public override void UnEquipBonus()
    {
        if(Fog != null)
        {
            Fog.SetActive(true);
        }
        Debug.Log("Set UnEquipped!");
	}
}
