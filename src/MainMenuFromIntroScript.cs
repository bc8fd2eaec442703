/*
 * On click with a scene name set, destroys the MusicManager object, stores WasAlreadyShown as 1 in
 * PlayerPrefs and loads the scene.
 */
using UnityEngine;

public class MainMenuFromIntroScript : MenuBlinkingButtonScript {
	
	public override void Action(){
		if (this.sceneName != string.Empty){
			GameObject musicManager = GameObject.Find("MusicManager");
			if (musicManager != null){
				Destroy(musicManager);
			}
			PlayerPrefs.SetInt("WasAlreadyShown", 1);
			Application.LoadLevel(this.sceneName);
		}
	}
}
