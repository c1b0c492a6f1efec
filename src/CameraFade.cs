/*
 * Draws a full-screen one-pixel texture of color over the game and steps its alpha toward clear
 * (FadeIn) or opaque (FadeOut), raising OnFadedIn or OnFadedOut when the end is reached. FadeIn
 * and FadeOut only set request flags; Update starts one stepping coroutine at a time while a
 * request is pending and not yet complete.
 */
using UnityEngine;
using System.Collections;

public class CameraFade : MonoBehaviour
{
    public Color color;
    public bool fadeIn;

    [Space]
    public float fadeInSpeed = 0.1f;
    public float fadeOutSpeed = 0.1f;
    public float threshold = 0.1f;

    bool fadedIn;
    bool fadedOut;
    bool doFadeIn;
    bool doFadeOut;
    bool stepping;

    Texture2D fadePanel;

    public delegate void OnFadedInHandler();
    public event OnFadedInHandler OnFadedIn;

    protected virtual void FadedIn()
    {
        if (OnFadedIn != null) OnFadedIn();
    }

    public delegate void OnFadedOutHandler();
    public event OnFadedOutHandler OnFadedOut;

    protected virtual void FadedOut()
    {
        if (OnFadedOut != null) OnFadedOut();
    }

    // Use this for initialization
    void Start()
    {
        Color c = color;
        // If fadeIn is set, the panel starts transparent; otherwise it starts opaque, so the scene
        // begins hidden.
        c.a = fadeIn ? 0 : 1;
        fadePanel = new Texture2D(1, 1);
        fadePanel.SetPixel(0, 0, c);
        fadePanel.Apply();
    }

    // Update is called once per frame
    void Update()
    {
        if (stepping) return;
        // Once fadedIn is set, further FadeIn calls do nothing until a FadeOut completes, and the
        // same holds the other way round.
        if (!fadedIn && doFadeIn)
        {
            StartCoroutine(ShowImage());
        }
        else if (!fadedOut && doFadeOut)
        {
            StartCoroutine(HideImage());
        }
    }

    public void FadeIn()
    {
        doFadeOut = false;
        doFadeIn = true;
    }

    public void FadeOut()
    {
        doFadeIn = false;
        doFadeOut = true;
    }

    IEnumerator HideImage()
    {
        // Each step waits fadeOutSpeed seconds and then adds threshold to alpha; with a threshold
        // of 0.25, four steps take alpha from 0 to 1.
        stepping = true;
        yield return new WaitForSeconds(fadeOutSpeed);
        stepping = false;
        Color panelColor = fadePanel.GetPixel(0, 0);
        panelColor.a += threshold;

        fadePanel.SetPixel(0, 0, panelColor);
        fadePanel.Apply();

        if (panelColor.a >= 1)
        {
            fadedIn = false;
            fadedOut = true;
            doFadeIn = false;
            doFadeOut = false;
            FadedOut();
        }
    }

    IEnumerator ShowImage()
    {
        stepping = true;
        yield return new WaitForSeconds(fadeInSpeed);
        stepping = false;
        Color panelColor = fadePanel.GetPixel(0, 0);
        panelColor.a -= threshold;
        fadePanel.SetPixel(0, 0, panelColor);
        fadePanel.Apply();
        if (panelColor.a <= 0)
        {
            fadedIn = true;
            fadedOut = false;
            doFadeIn = false;
            doFadeOut = false;
            FadedIn();
        }
    }

    void OnGUI()
    {
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadePanel);
    }
}
