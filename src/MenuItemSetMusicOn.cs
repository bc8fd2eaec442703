/*
 * Turns music on: stores the flag, greys the Off label and whitens On, saves the data and sets the
 * given AudioSource to full volume.
 */
using UnityEngine;

public class MenuItemSetMusicOn : AbstractMenuItemScript {
	public tk2dTextMesh offButton;
	public tk2dTextMesh onButton;
	public AudioSource musicSource;
	
	public override void Action(){
		PlayerGameData.Instance.isMusicOn = true;
		this.offButton.color = new Color(0.5f,0.5f,0.5f,1);
		this.onButton.color = new Color(1,1,1);
		PlayerGameData.Instance.SaveData();
		musicSource.volume = 1;
	}
}
