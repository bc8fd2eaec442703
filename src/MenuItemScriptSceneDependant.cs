/*
 * Turns into a Back button leading to MainMenu when the previous scene was MainMenu; otherwise it
 * keeps its Inspector label and scene.
 */
using UnityEngine;

public class MenuItemScriptSceneDependant : AbstractMenuItemScript {
	
	private void Start(){
		if (PlayerGameData.Instance.prevSceneName == "MainMenu"){
			this.gameObject.GetComponent<tk2dTextMesh>().text = "Back";
			this.sceneName = "MainMenu";
		}
	}
	
	public override void Action(){
		if (this.sceneName != string.Empty){
			Application.LoadLevel(this.sceneName);
		}
	}
}
