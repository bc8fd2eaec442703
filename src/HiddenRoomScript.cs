/*
 * Covers a hidden room with a tiled sprite sized to the parent mesh. The sprite fades to low alpha
 * while the player is inside and back to opaque when they leave. The first entry also shows a
 * green popup, checks the Hidden Room quest objective and advances the matching achievement on
 * both services. isRoomUnlocked limits this to once per instance.
 */
using UnityEngine;
using System.Collections;

public class HiddenRoomScript : MonoBehaviour {
    public GameObject popupMessage;
    BoxCollider boxCollider;
    GameObject player;
    tk2dTiledSprite tiledSprite;
    float currentAlpha;
    bool isRoomUnlocked;
    float minimumAlpha = 0.2f;
    float maximumAlpha = 1.0f;

	// Use this for initialization
	void Awake () {

        tiledSprite = GetComponent<tk2dTiledSprite>();
        boxCollider = GetComponent<BoxCollider>();
        player = GameManager.Instance.player;
        // Dimensions are the parent's world bounds scaled by 58.52; a 2 by 1 unit parent gives
        // 117.04 by 58.52.
        GetComponent<tk2dTiledSprite>().dimensions = new Vector2(transform.parent.gameObject.GetComponent<MeshRenderer>().bounds.size.x * 58.52f,
            transform.parent.gameObject.GetComponent<MeshRenderer>().bounds.size.y * 58.52f );
        
	}
	
	void OnTriggerEnter (Collider other) 
    {
        if (other.gameObject.tag == "Player")
        {
            // Stopping the running fade first keeps a fade-in from a quick exit from overriding
            // this fade-out.
            StopAllCoroutines();
            StartCoroutine(FadeOut());

            if (!isRoomUnlocked)
            {
                isRoomUnlocked = true;
                // The prefab field is replaced by the spawned instance, which is placed 2 units
                // above the player.
                popupMessage = Instantiate(popupMessage, GameManager.Instance.player.transform.position + new Vector3(0, 2, 0),
                        Quaternion.identity) as GameObject;
                popupMessage.GetComponent<tk2dTextMesh>().color = Color.green;
                popupMessage.GetComponent<tk2dTextMesh>().text = "Hidden place unlocked!";
                popupMessage.GetComponent<tk2dTextMesh>().scale = new Vector3( 13, 13, 1);
                GameManager.Instance.CheckQuestObjective("Hidden Room");
                Debug.Log("There_is_no_room");
                // Game Center progress rises by 10 over its current value, and Google Play
                // increments by one step.
                GameManager.Instance.gameCenterWrapper.PostAchievement("There_is_no_room", GameCenterManager.getAchievementProgress("There_is_no_room") + 10);
                Singletone<GooglePlayManager>.instance.incrementAchievement("achievement_there_is_no_room", 1);
            }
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

    IEnumerator FadeIn()
    {
        currentAlpha = minimumAlpha;

        while (currentAlpha <= maximumAlpha)
        {
            currentAlpha += 1.0f * Time.deltaTime;

            tiledSprite.color = new Color(1.0f, 1.0f, 1.0f, currentAlpha);
            
            yield return new WaitForSeconds(0);
        }

        
    }

    IEnumerator FadeOut()
    {
        currentAlpha = maximumAlpha; 

        // Alpha moves one unit per second between 0.2 and 1, so a full fade takes about 0.8
        // seconds.
        while (currentAlpha >= minimumAlpha)
        {
            currentAlpha -= 1.0f * Time.deltaTime;

            tiledSprite.color = new Color(1.0f, 1.0f, 1.0f, currentAlpha);

            yield return new WaitForSeconds(0);
        }
    }
}
