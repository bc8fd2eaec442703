/*
 * Plays an intro as a chain of coroutines. The black overlay fades out, the text frame fades in,
 * the stored text is typed one character every 0.05 seconds, held for three seconds and then
 * cleared. If a next scene is set, the frame fades out, the overlay fades back in and that scene
 * loads. Start can instead send a returning player straight to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroAnimatedText : MonoBehaviour
{
    public tk2dSlicedSprite textBounds;
    public tk2dTextMesh introText;
    public tk2dSprite blackSprite;
    public string nextSceneName;

    private float curAlpha = 0.0f;
    private float endAlpha = 1.0f;

    private string endText;

    void Start()
    {
        // The full text is saved and the mesh emptied, so that TextFillIn can grow it from this
        // copy.
        endText = introText.text;
        introText.text = "";
        textBounds.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        StartCoroutine(FadeInBounds());
        // Skips the intro when the flag is set, the previous scene was not MainMenu and this is
        // Intro_1; the music object is destroyed before the main menu loads.
        if (PlayerPrefs.GetInt("WasAlreadyShown") != 0
            && PlayerGameData.Instance.prevSceneName != "MainMenu"
            && Application.loadedLevelName == "Intro_1")
        {
            GameObject music = GameObject.Find("MusicManager");
            if (music != null)
                Destroy(music);
            Application.LoadLevel("MainMenu");
        }
    }

    public IEnumerator FadeInBounds()
    {
        while (blackSprite.color.a > 0.0f)
        {
            blackSprite.color = new Color(blackSprite.color.r, blackSprite.color.g, blackSprite.color.b, blackSprite.color.a - Time.deltaTime);
            yield return new WaitForSeconds(0);
        }
        // Alpha rises by elapsed seconds, so with endAlpha 1 the frame fades in over about one
        // second.
        while (curAlpha < endAlpha)
        {
            textBounds.color = new Color(1.0f, 1.0f, 1.0f, curAlpha);
            curAlpha += Time.deltaTime;
            yield return new WaitForSeconds(0);
        }
        StartCoroutine(TextFillIn());
    }

    public IEnumerator TextFillIn()
    {
        while (introText.text.Length != endText.Length)
        {
            // The current length indexes the next character to append; after "Hel", index 3 adds
            // the fourth character.
            introText.text += endText[introText.text.Length];
            yield return new WaitForSeconds(0.05f);
        }

        float curTime = 0.0f;
        float endTime = 3.0f;
        while(curTime < endTime)
        {
            curTime += Time.deltaTime;
            yield return new WaitForSeconds(0);
        }

        introText.text = "";

        // With an empty scene name the sequence stops here and the frame stays visible.
        if (nextSceneName != "")
            StartCoroutine(FadeOutBounds());
    }

    public IEnumerator FadeOutBounds()
    {
        while (textBounds.color.a > 0.0f)
        {
            textBounds.color = new Color(1.0f, 1.0f, 1.0f, textBounds.color.a - Time.deltaTime);
            yield return new WaitForSeconds(0);
        }

        while (blackSprite.color.a < 1.0f)
        {
            blackSprite.color = new Color(blackSprite.color.r, blackSprite.color.g, blackSprite.color.b, blackSprite.color.a + Time.deltaTime);
            yield return new WaitForSeconds(0);
        }

        if (nextSceneName != "")
            Application.LoadLevel(nextSceneName);
    }
}
