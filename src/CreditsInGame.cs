/*
 * Shows and hides an in-game credits overlay by scaling its background and container, switching
 * post-processing off while it plays and back on afterwards. RestartCredits also rewinds the
 * credits animator and the logo animator for the current language.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class CreditsInGame : MonoBehaviour
{
    public GameObject creditsObject;
    public GameObject creditsBackground;
    public GameObject creditsContainer;
    Animator animator;
    private float exposure;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void RestartCredits()
    {
        GameGlobalProperties.DisablePPE();

        animator = creditsObject.GetComponent<Animator>();

        creditsBackground.transform.localScale = new Vector3(1, 1, 1);
        creditsContainer.transform.localScale = new Vector3(1, 1, 1);

        var creditObjectController = creditsObject.GetComponent<Credits_Animation>(); 
        animator.SetTrigger("Reset");

        // Only the logo for EN or FA is reset; any other language value leaves both logos
        // untouched.
        if (GlobalProperties.GameController.Language == "EN")
            creditObjectController.logo_EN.GetComponent<Animator>().SetTrigger("Reset");
        else if (GlobalProperties.GameController.Language == "FA")
            creditObjectController.logo_FA.GetComponent<Animator>().SetTrigger("Reset");
    }

    public void EndCredits()
    {
        // Acts on the first CreditsInGame found in the scene rather than necessarily on this
        // instance.
        CreditsInGame credit = GameObject.FindObjectOfType<CreditsInGame>();
        credit.creditsContainer.transform.localScale = Vector3.zero;
        credit.creditsBackground.transform.localScale = Vector3.zero;
        Camera.main.GetComponent<PostProcessingBehaviour>().enabled = true;
        GameGlobalProperties.EnablePPE();
    }
}
