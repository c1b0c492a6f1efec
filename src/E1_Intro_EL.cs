/*
 * Handles the intro character's timed actions. Leaving the body starts the murderer's "Go"
 * animation through the director's reference, and Summon plays the summon sound.
 */
using UnityEngine;

public class E1_Intro_EL : MonoBehaviour
{
    public void OnELLeftHerBody()
    {
        // Depends on an E1_Intro_Director in the scene with its murderer field assigned.
        var murderer = GameObject.FindObjectOfType<E1_Intro_Director>().murderer;
        murderer.GetComponent<Animator>().SetTrigger("Go");
    }

    public void OnELSawHerBody()
    {

    }

    public void Summon()
    {
        GlobalProperties.AudioManager.Play("FX_Summon");
    }
}
