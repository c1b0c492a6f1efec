/*
 * Sets up the main menu on Start: fades the camera in, sets MenuEventHandler's language from the
 * GameController, hides the resume buttons when no episode save file exists and starts the main
 * menu music.
 */
using System.IO;
using UnityEngine;

public class ShowMenus : MonoBehaviour {
    public GameObject[] resumeButtons;
    CameraFade fade;

    // Use this for initialization
    void Start() {
        StartMenu();
    }

    private void StartMenu() {
        fade = GetComponent<CameraFade>();
        fade.FadeIn();

        MenuEventHandler settings = GetComponent<MenuEventHandler>();
        // Any language other than "EN" selects Fa.
        settings.menuLanguage = GlobalProperties.GameController.Language == "EN"
            ? MenuEventHandler.Language.En
            : MenuEventHandler.Language.Fa;

        // Save Game Exist
        if (!File.Exists(GameGlobalProperties.Episode1_SaveGamePath)) {
            for (int i = 0; i < resumeButtons.Length; i++) {
                resumeButtons[i].SetActive(false);
            }
        }

        GlobalProperties.AudioManager.Play("Music_MainMenu", false);
    }
}
