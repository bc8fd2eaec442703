/*
 * Turns music off: stores the flag, greys the On label and whitens Off, saves the data and mutes
 * the given AudioSource at once.
 */
using UnityEngine;

public class MenuItemSetMusicOff : AbstractMenuItemScript {
	public tk2dTextMesh offButton;
	public tk2dTextMesh onButton;
	public AudioSource musicSource;
	
	public override void Action(){
		PlayerGameData.Instance.isMusicOn = false;
		this.onButton.color = new Color(0.5f,0.5f,0.5f,1);
		this.offButton.color = new Color(1,1,1);
		PlayerGameData.Instance.SaveData();
		musicSource.volume = 0f;
	}
}
