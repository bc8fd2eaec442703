/*
 * Turns sound effects off by storing and saving the flag and highlighting Off; other scripts read
 * the flag later.
 */
using UnityEngine;

public class MenuItemSetSoundOff : AbstractMenuItemScript {
	public tk2dTextMesh offButton;
	public tk2dTextMesh onButton;
	
	public override void Action(){
		PlayerGameData.Instance.isSoundOn = false;
		this.onButton.color = new Color(0.5f,0.5f,0.5f,1);
		this.offButton.color = new Color(1,1,1);
		PlayerGameData.Instance.SaveData();
	}
}
