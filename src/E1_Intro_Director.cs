/*
 * Directs the intro scene. In Start it resets the in-game menu if one exists, hides the inventory,
 * menus and puzzle button, shrinks the settings button to 0.7 scale, and starts the ambient sound.
 * It then hands control to two camera events. When the camera reaches maximum zoom, EL's body and
 * graphics animators are both triggered with "Go". When the camera finishes fading out, room 1 is
 * loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class E1_Intro_Director : MonoBehaviour
{
    public float timeDelayThreshold = 2;

    public Camera Camera1;

    public GameObject EL;

    /// <summary>
    /// Read by E1_Intro_EL to start the murderer's animation.
    /// </summary>
    public GameObject murderer;

    float timePressed;
    float timeLastPress;
    bool isDown;

    // Use this for initialization
    void Start()
    {
        GlobalProperties.AudioManager.StopAll();

        MenuEventHandler_InGame menu = GameObject.FindObjectOfType<MenuEventHandler_InGame>();

        // The menu handler may not be present in this scene. Its UI is only reset when it is
        // found.
        if (menu != null)
        {
            menu.ResetUI();
            GlobalProperties.InventoryButton.Hide();
            GlobalProperties.UsingSlot.Hide();
            menu.HideMenu(false);
        }

        Camera1.GetComponent<CameraFollow>().OnCameraHasMaxZoomSize += E1_Intro_Director_OnCameraHasMaxZoomSize;
        Camera1.GetComponent<CameraFade>().OnFadedOut += E1_Intro_Director_OnFadedOut;

        GlobalProperties.AudioManager.Play("FX_Ambient");

        GameObject.FindObjectOfType<InGameMenuHandler>().HideMenus();
        // The settings button is reached through the game controller's Canvas by fixed child
        // names, so renaming them breaks this lookup.
        var menuButton = GlobalProperties.GameController.transform.Find("Canvas").transform.Find("SettingsButtonContainer").gameObject;
        menuButton.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        GameGlobalProperties.HidePuzzleButton();
    }

    private void E1_Intro_Director_OnFadedOut()
    {
        GlobalProperties.GameController.LoadRoom(1, 1);
    }

    private void E1_Intro_Director_OnCameraHasMaxZoomSize()
    {
        EL.GetComponent<Animator>().SetTrigger("Go");
        // The Graphics child has its own animator, so both animators need the trigger to stay in
        // step.
        EL.transform.Find("Graphics").GetComponent<Animator>().SetTrigger("Go");
    }

    void OnDestroy()
    {
        // Any exception from camera components that have already been torn down is swallowed.
        try
        {
            Camera1.GetComponent<CameraFollow>().OnCameraHasMaxZoomSize -= E1_Intro_Director_OnCameraHasMaxZoomSize;
            Camera1.GetComponent<CameraFade>().OnFadedOut -= E1_Intro_Director_OnFadedOut;
        } catch { }
    }

    void LateUpdate()
    {
    }
}
