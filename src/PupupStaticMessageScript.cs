/*
 * On its first Update, the popup attaches itself to the GameManager camera at a world offset of 2
 * up and 4 on z, and turns white. It is destroyed once its accumulated time reaches lifeTime.
 */
using UnityEngine;

public class PupupStaticMessageScript : PopupMessageScript {
	private bool isSet;
	
	protected override void Awake(){

		this.textColors = new System.Collections.Generic.List<Color>();
		this.textColors.Add(Color.blue);
		this.textColors.Add(Color.cyan);
		this.textColors.Add(Color.yellow);
		this.textColors.Add(Color.magenta);
		this.textColors.Add(Color.white);
		this.textColors.Add(Color.green);
		
		this.textMesh = this.gameObject.GetComponentInChildren<tk2dTextMesh>();
	}
	
	protected override void Update(){
		if (!this.isSet){
			// isSet makes this placement run once; after that the text moves with the camera as
			// its child.
			transform.parent = GameManager.Instance.camera.transform;
			transform.position = GameManager.Instance.camera.transform.position + new Vector3(0, 2, 4); 
			this.textMesh.color = Color.white;
			this.isSet = true;
		}
		
		this.curDistance += Time.deltaTime;
		if (this.curDistance >= this.lifeTime){
			Destroy(this.gameObject);
		}
	}
}
