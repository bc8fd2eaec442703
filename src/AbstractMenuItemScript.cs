/*
 * Makes a clickable menu item that sways around its z axis; once clicked, it spins faster, plays a
 * selection sound and then runs the subclass's Action. Update drives the sway and sets the shared
 * clicked flag when a main-camera raycast hits this object. The coroutine started in Awake checks
 * that flag every frame and finishes the click.
 */
using UnityEngine;
using System.Collections;

public abstract class AbstractMenuItemScript : MonoBehaviour {
	
	public int scale = 2; 
	public float angle = 0.15f;

	
	Ray ray;
	RaycastHit hit;
	bool clicked;
	float timeElapsed;

    /// <summary>
    /// scene to load when it clicked
    /// </summary>
	public string sceneName; 
	
	Vector3 leftDir, rightDir;
	Transform myTransform;
	float maxAngle;
	bool isMovingLeft;
	
	float onClickSpeed;

    /// <summary>
    /// audioClip
    /// </summary>
    AudioClip selectionAudio;
    
	void Awake()
	{
		StartCoroutine("OnClickAnimation");

		// we made this first letter to be in middle all the time
		timeElapsed = Random.Range(1, 100) / 100.0f;

        //load selection of clip
        selectionAudio = Resources.Load("Audio/MenuSelection") as AudioClip;

        // The coroutine reads the audio property, so this added AudioSource is what plays the
        // selection sound.
        gameObject.AddComponent(typeof(AudioSource));

        //left and right direction to make a "waving glitch" effect
        leftDir = new Vector3(0, 0, 5);
        rightDir = new Vector3(0, 0, -5);
        myTransform = transform;
        // The int overload of Random.Range excludes its upper bound, so the starting tilt is -4 to
        // 3 degrees.
        myTransform.Rotate(0, 0, Random.Range(-4, 4));
        maxAngle = 6.0f;
        isMovingLeft = true;
        
        onClickSpeed = 60;
	}

	// Update is called once per frame
	protected virtual void Update () {
		
		if(isMovingLeft)
		{
			// eulerAngles.z stays in 0–360, so a -6 tilt reads as 354. Past +6 (for example 7) the
			// sway reverses, and the second check reverses it again below 354.
			if(myTransform.rotation.eulerAngles.z < 180 && myTransform.rotation.eulerAngles.z > maxAngle)
				isMovingLeft = false;
		}
		if(!isMovingLeft)
		{
			if(myTransform.rotation.eulerAngles.z > 180 && myTransform.rotation.eulerAngles.z < 360 - maxAngle)
				isMovingLeft = true;
		}
		
		if(isMovingLeft)
		{
			// While clicked, the speed is multiplied by onClickSpeed: 5 × 60 = 300 degrees per
			// second instead of 5.
			if(clicked)
				transform.Rotate(onClickSpeed * leftDir * Time.deltaTime);
			else
				transform.Rotate(leftDir * Time.deltaTime);
			
		} else 
		{
			if(clicked)
				transform.Rotate(onClickSpeed * rightDir * Time.deltaTime);
			else
				transform.Rotate(rightDir * Time.deltaTime);	
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			ray =  Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if (Physics.Raycast(ray, out hit))
			{ 
				if (hit.transform.gameObject == gameObject)
				{
					if(!clicked)
						clicked = true;
				}
			}
		}
	}
	
	IEnumerator OnClickAnimation()
	{
		while(true)
		{
			yield return new WaitForSeconds(0);
			
			if(clicked)
			{				
                if((audio != null) && (selectionAudio != null))
                {
                    audio.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;
                    audio.clip = selectionAudio;
                    audio.Play();
                }

				// Action runs half a second after the click is seen, and the current scene name is
				// stored just before it.
				yield return new WaitForSeconds(0.5f);

				PlayerGameData.Instance.currentSceneName = Application.loadedLevelName;

				//rotate back to initial value zero
				myTransform.rotation = Quaternion.identity;
                Action();
                clicked = false;
                timeElapsed = 0;
			}
		}
	}
	
	public abstract void Action();
}
