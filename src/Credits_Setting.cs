/*
 * Sets up the credits scene and leaves it on the first left click. Start stops all audio, plays
 * the credits music, hides the puzzle helper and puzzle button, and hides the settings button by
 * scaling it to zero. It then triggers the logo animation for the current language.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class Credits_Setting : MonoBehaviour
{
	public GameObject enLogo;
	public GameObject faLogo;

	// Use this for initialization
	void Start ()
	{
		GameGlobalProperties.PuzzleHelper.Invisible();
		GlobalProperties.AudioManager.StopAll ();
		GlobalProperties.AudioManager.Play ("Music_Credits");
		GameGlobalProperties.HidePuzzleButton();
		GameObject.Find("SettingsButtonContainer").transform.localScale = Vector3.zero;

		// Any language other than "EN" falls through to the Persian logo.
		if (GlobalProperties.GameController.Language == "EN")
			enLogo.GetComponent<Animator> ().SetTrigger ("Start");
		else
			faLogo.GetComponent<Animator> ().SetTrigger ("Start");		
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			GlobalProperties.AudioManager.StopAll ();
			// A player who has not finished the game goes back to the menu; after finishing, they
			// go to the next episode's teaser.
			if (!GlobalProperties.GameController.isGameFinished)
			{
				SceneManager.LoadScene ("E1_Menu");
			}
			else
			{
				SceneManager.LoadScene ("E1_Episode2Teaser");
			}
		}
	}

	void OnMouseDown ()
	{
	}
	
}
