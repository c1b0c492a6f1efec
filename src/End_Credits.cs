/*
 * Closes the in-game credits by scaling the credits container and its background to zero, and
 * turns post-processing back on for the main camera.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class End_Credits : MonoBehaviour
{
    public void EndCredits()
    {
        // Needs a CreditsInGame object in the scene; both of its references must be assigned.
        var credits = GameObject.FindObjectOfType<CreditsInGame>();
        credits.creditsContainer.transform.localScale = Vector3.zero;
        credits.creditsBackground.transform.localScale = Vector3.zero;
        Camera.main.GetComponent<PostProcessingBehaviour>().enabled = true;
    }
}
