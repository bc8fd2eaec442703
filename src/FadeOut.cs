/*
 * Once isStarted is set, lowers this sprite's alpha by 0.4 per second from 1, so the fade takes
 * 2.5 seconds; then it destroys both the stage text and this object.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour
{
    public GameObject stageText;
    public bool isStarted;
    private tk2dSprite sprite;
    private float curAlpha = 1.0f;
    // Use this for initialization
    private void Start()
    {
        sprite = gameObject.GetComponent<tk2dSprite>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (isStarted)
        {
            curAlpha -= 0.4f*Time.deltaTime;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, curAlpha);
            if(sprite.color.a <= 0)
            {
                Destroy(stageText);
                Destroy(gameObject);
            }
        }
    }
}
