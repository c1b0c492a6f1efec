/*
 * Runs the splash-to-menu transition. It fades in, waits waitTime seconds, fades out, then loads
 * the menu. The two fade flags are set by CameraFade callbacks and read in Update. Meanwhile the
 * loading icon's "Saving" animation is restarted whenever it settles back to Idle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SwitchToGameplay : MonoBehaviour
{
    public GameObject loadingIcon;

	CameraFade fade;
	bool fadedIn;
	bool fadedOut;

    public float waitTime=5f;

	// Use this for initialization
	void Start ()
    {
		fade = GetComponent<CameraFade> ();
		fade.OnFadedIn += Fade_OnFadedIn;
		fade.OnFadedOut += Fade_OnFadedOut;
		fade.FadeIn ();
	}

    void OnDestroy()
    {
        try
        {
            fade.OnFadedIn -= Fade_OnFadedIn;
            fade.OnFadedOut -= Fade_OnFadedOut;
        } catch { }
    }

	void Fade_OnFadedOut ()
	{
		fadedOut = true;
	}

	void Fade_OnFadedIn ()
	{
		fadedIn = true;
	}
	
	// Update is called once per frame
	void Update ()
    {
        Animator anim = loadingIcon.GetComponent<Animator>();
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle") && !anim.IsInTransition(0))
        {
                // Clears any pending trigger before setting it again, so the trigger does not
                // stack.
                anim.ResetTrigger("Saving");
                anim.SetTrigger("Saving");
        }

        if (fadedIn && fadedOut==false)
        {
            // Clearing fadedIn right after starting the coroutine means it is started only once.
            StartCoroutine(Wait());
            fadedIn = false;
        }
        else if (fadedOut)
        {
            // Runs every frame after the fade-out until the scene load takes effect.
            SwitchScene();
        }
    }

	IEnumerator Wait ()
	{
		yield return new WaitForSeconds (waitTime);
		fade.FadeOut ();
		fadedIn = false;
	}

	public void SwitchScene ()
	{
		SceneManager.LoadScene ("E1_Menu");
    }
}
