/*
 * Hides the pause screen, sets the time scale to 1 and equips the item that ExchangeMenu.FillMenu
 * stored.
 */
using UnityEngine;

public class ResumeWithItemChange : AbstractPauseMenuButton {
	
	public	GameObject	newItem;
	
	
	public override void Action() 
	{
		Time.timeScale = 1;
		pauseScreen.SetActive(false);
		GameManager.Instance.EquipNewItem(newItem);
	}
}
