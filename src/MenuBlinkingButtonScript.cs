/*
 * Base class for clickable menu text that pulses without end and runs a subclass Action on click.
 * FadeIn and FadeOut each start the other when they finish, so the text alpha swings between about
 * 0 and 1 for as long as the object lives. Update raycasts from the main camera on each left click
 * and, if this object's collider is hit, plays the selection clip at the saved sound setting
 * before calling Action.
 */
using UnityEngine;
using System.Collections;

public abstract class MenuBlinkingButtonScript : MonoBehaviour {
	
	public string sceneName;
	
	private AudioClip selectionAudio;
	
	public abstract void Action();
	
	private Ray ray;
	private RaycastHit hit;
	
	private bool clicked;
	private float timeElapsed;
	
	private tk2dTextMesh textMesh;
	
	private Transform myTransform;
	
	private void Awake(){
		this.selectionAudio = Resources.Load("Audio/MenuSelection") as AudioClip;
		// An AudioSource is added to the button at start; a click plays the loaded clip on it.
		this.gameObject.AddComponent(typeof(AudioSource));
		this.textMesh = this.GetComponent<tk2dTextMesh>();
		this.myTransform = this.transform;
		StartCoroutine(FadeIn());
	}
	
	private void Update(){
		if (Input.GetMouseButtonDown(0)){
			ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast(ray, out hit)){
				if (hit.transform.gameObject == this.gameObject){
					this.audio.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;
					this.audio.clip = this.selectionAudio;
					this.audio.Play();
					this.Action();
				}
			}
		}
	}
	
	private IEnumerator FadeIn(){
		// Alpha falls by the frame time each frame, so a full fade takes about one second, and the
		// last step can go slightly below zero.
		while(this.textMesh.color.a > 0.0f) 
	    {
	        this.textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, textMesh.color.a - (Time.deltaTime));
	        yield return new WaitForSeconds(0.0f);
	    }
	 
	    StartCoroutine(FadeOut());
	}
	
	private IEnumerator FadeOut(){
		while(this.textMesh.color.a < 1) 
	    {
	        this.textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, textMesh.color.a + (Time.deltaTime));
	        yield return new WaitForSeconds(0.0f);
	    }
	    
	    StartCoroutine(FadeIn());
	}
}
