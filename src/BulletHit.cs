/*
 * Plays the attached sound once on spawn, at full volume or muted according to the sound setting.
 */
using UnityEngine;

public class BulletHit : MonoBehaviour {

    private tk2dSpriteAnimator  spriteAnimator;
    
    void Start()
    {
        spriteAnimator = GetComponent<tk2dSpriteAnimator>();
        audio.volume = (PlayerGameData.Instance.isSoundOn) ? 1.0f : 0.0f;
        audio.Play();
    }
}
