/*
 * Loads the configured scene on click, and does nothing when the name is empty.
 */
using UnityEngine;

public class MenuItemSript : AbstractMenuItemScript {
	public override void Action(){
		if (this.sceneName != string.Empty){
			Application.LoadLevel(this.sceneName);
		}
	}
}
