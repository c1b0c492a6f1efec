/*
 * Shows the teaser in the current language after a fade-in. The tap handler fades out only after
 * the fade-in has finished. The fade-out then loads the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Teaser_Manager : MonoBehaviour
{
    public GameObject teaser_EN;
    public GameObject teaser_FA;
    /// <summary>
    /// Set by the fade-in callback; taps before that are ignored.
    /// </summary>
    bool isFadedIn;
    // Use this for initialization
    void Start()
    {
        GetComponent<CameraFade>().OnFadedOut += Teaser_Manager_OnFadedOut;
        GetComponent<CameraFade>().OnFadedIn += Teaser_Manager_OnFadedIn;
        GetComponent<CameraFade>().FadeIn();

        if (GlobalProperties.GameController.Language == "EN")
        {
            teaser_EN.SetActive(true);
            teaser_FA.SetActive(false);
        }
        else if (GlobalProperties.GameController.Language == "FA")
        {
            teaser_EN.SetActive(false);
            teaser_FA.SetActive(true);
        }
    }

    private void Teaser_Manager_OnFadedIn()
    {
        isFadedIn = true;
    }
    void OnDestroy()
    {
        try
        {
            GetComponent<CameraFade>().OnFadedOut -= Teaser_Manager_OnFadedOut;
        } catch { }
    }

    public void OnTap()
    {
        if (isFadedIn)
        {
            // The scene load happens in the fade-out callback, not here.
            GetComponent<CameraFade>().FadeOut();
        }
    }
        

    private void Teaser_Manager_OnFadedOut()
    {
        SceneManager.LoadScene("E1_Menu");
    }
}
