/*
 * Fades the camera in on Start and sets the in-game menu's language from the GameController,
 * choosing Fa for any value other than "EN"; MenuEventHandler_InGame notices the change in its
 * Update.
 */
using UnityEngine;

public class ShowMenus_InGame : MonoBehaviour {
    public GameObject[] resumeButtons;
    CameraFade fade;

    // Use this for initialization
    void Start() {
        StartMenu();
    }

    private void StartMenu() {
        fade = GetComponent<CameraFade>();
        fade.FadeIn();

        MenuEventHandler_InGame settings = GetComponent<MenuEventHandler_InGame>();
        settings.menuLanguage = GlobalProperties.GameController.Language == "EN" ? 
            MenuEventHandler_InGame.Language.En : 
            MenuEventHandler_InGame.Language.Fa;
    }
}
