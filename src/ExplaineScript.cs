/*
 * Fades a tiled icon sprite as the player passes through this trigger. Entering shows the quest
 * window and fades the icon out before hiding the exclamation object. Leaving hides the window,
 * shows the icon again and fades it back in. Each trigger event stops any fade still running, so
 * the two coroutines never change the alpha at the same time.
 */
using UnityEngine;
using System.Collections;

public class ExplaineScript : MonoBehaviour
{
    public GameObject questWindow;
    public GameObject exlamationIcon;
    public Transform playerTransform;
    public Transform thisTransform;
    public tk2dSprite tiledIconSprite;

    private float minimumIconAlpha = 0.0f;
    private float currentIconAlpha;
    private float maximumIconAlpha = 1.0f;

    // Use this for initialization
	private void Start ()
	{
	    playerTransform = GameManager.Instance.player.transform;
	
	}

    // Update is called once per frame
	private void Update ()
	{

   
	
	}

    public void OnTriggerEnter(Collider obj)
   	{
   		if(obj.tag=="Player")
   	    {
            StopAllCoroutines();
   		    StartCoroutine(FadeOut());
   		}
   	}

    void OnTriggerExit(Collider other)
    {
         if (other.gameObject.tag == "Player")
         {
             StopAllCoroutines();
             StartCoroutine(FadeIn());
         }
    }

    IEnumerator FadeOut()
    {
        questWindow.SetActive(true);
        currentIconAlpha = maximumIconAlpha;

        // Alpha falls one unit per second, so from 1 the loop runs for about a second and ends
        // once the value drops just below 0.
        while (currentIconAlpha >= minimumIconAlpha)
        {
            currentIconAlpha -= 1.0f * Time.deltaTime;

            tiledIconSprite.color = new Color(1.0f, 1.0f, 1.0f, currentIconAlpha);

            // A zero-second wait resumes the loop on a later frame, giving one alpha step per
            // frame.
            yield return new WaitForSeconds(0);
        }

        exlamationIcon.SetActive(false);
    }


    IEnumerator FadeIn()
    {
        exlamationIcon.SetActive(true);
        questWindow.SetActive(false);
        currentIconAlpha = minimumIconAlpha;

        while (currentIconAlpha <= maximumIconAlpha)
        {
            currentIconAlpha += 1.0f * Time.deltaTime;

            tiledIconSprite.color = new Color(1.0f, 1.0f, 1.0f, currentIconAlpha);

            yield return new WaitForSeconds(0);
        }
    }

}
