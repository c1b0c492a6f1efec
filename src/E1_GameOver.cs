/*
 * Shows the game-over message in the current language, enters cut-scene mode, stops all audio and
 * hides the helper and settings button. It then reloads the game after a five-second wait.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class E1_GameOver : MonoBehaviour
{
    public Text textObject;

    [Space]
    public string englishText;
    public string persianText;

    // Use this for initialization
    void Start()
    {
        if (GlobalProperties.GameController.Language == "EN")
        {
            textObject.text = englishText;
        }
        else if (GlobalProperties.GameController.Language == "FA")
        {
            // Persian text goes through ArabicFixerTool before display; English is used as is.
            // Other languages leave the text unchanged.
            textObject.text = ArabicFixerTool.FixLine(persianText);
        }

        GameGlobalProperties.PuzzleHelper.Invisible();
        GameObject.Find("SettingsButtonContainer").transform.localScale = Vector3.zero;
        GlobalProperties.GameController.StartCutScene();
        GlobalProperties.AudioManager.StopAll();
        StartCoroutine(LoadGame());

    }

    IEnumerator LoadGame()
    {
        // WaitForSeconds uses scaled time, so a time scale of 0 would hold the reload
        // indefinitely.
        yield return new WaitForSeconds(5f);
        GlobalProperties.GameController.LoadGame();
    }
}
