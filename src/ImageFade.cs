/*
 * Fades a group of UI images together in fixed alpha steps. FadeIn and FadeOut only set a request
 * flag. Update then starts one ShowImage or HideImage coroutine at a time, each of which waits its
 * delay and shifts every image's alpha by threshold. When any image becomes fully opaque or fully
 * clear, the requests are cleared and OnFadedIn or OnFadedOut is raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageFade : MonoBehaviour
{
    public Image[] images;

    [Space]
    public float fadeInSpeed = 0.1f;
    public float fadeOutSpeed = 0.1f;

    public float threshold = 0.1f;

    /// <summary>
    /// Once fadedIn is set it blocks further fade-in steps until a fade-out completes, and fadedOut
    /// works the same way in reverse.
    /// </summary>
    bool fadedIn = false;
    bool fadedOut = false;

    bool doFadeIn = false;
    bool doFadeOut = false;
    bool stepping = false;

    #region Declarations
    public delegate void OnFadedInHandler();
    public event OnFadedInHandler OnFadedIn;

    protected virtual void FadedIn()
    {
        if (OnFadedIn != null)
        {
            OnFadedIn();
        }
    }

    public delegate void OnFadedOutHandler();
    public event OnFadedOutHandler OnFadedOut;

    protected virtual void FadedOut()
    {
        if (OnFadedOut != null)
        {
            OnFadedOut();
        }
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        // stepping is raised before the wait, so no second coroutine starts while one is pending.
        if (stepping) return;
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

    IEnumerator ShowImage()
    {
        stepping = true;
        yield return new WaitForSeconds(fadeInSpeed);
        stepping = false;

        foreach (var image in images)
        {
            var color = image.color;
            color.a += threshold;

            image.color = color;

            // Checked per image inside the loop, so the first image to reach 1 ends the fade even
            // if others are still lower. The remaining images still receive this step's increment.
            if (image.color.a >= 1 && !fadedIn)
            {
                fadedIn = true;
                fadedOut = false;

                doFadeIn = false;
                doFadeOut = false;

                FadedIn();
            }
        }
    }

    IEnumerator HideImage()
    {
        stepping = true;
        yield return new WaitForSeconds(fadeOutSpeed);
        stepping = false;

        foreach (var image in images)
        {
            var color = image.color;
            color.a -= threshold;

            image.color = color;

            if (image.color.a <= 0 && !fadedOut)
            {
                fadedIn = false;
                fadedOut = true;

                doFadeIn = false;
                doFadeOut = false;

                FadedOut();
            }
        }
    }
}
