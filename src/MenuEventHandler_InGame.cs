/*
 * Runs the pause and main menu: ShowMenu freezes time with Time.timeScale 0 and shows the main
 * menu, while HideMenu and ResumeEvent restore time and collapse the panels. Panels are shown and
 * hidden by setting localScale to one or zero, except the new-game dialog, which uses SetActive.
 * ResetUI, run after each show and hide and whenever menuLanguage changes, picks the English or
 * Persian copy of each panel. NewGameEvent clears the shared CanUseMenuItems flag so a new game
 * starts only once, and ShowMenu and HideMenu set it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Color = UnityEngine.Color;
using Debug = UnityEngine.Debug;
using Object = System.Object;
using Scene = UnityEngine.SceneManagement.Scene;

public class MenuEventHandler_InGame : MonoBehaviour {
    public enum Language {
        En,
        Fa
    }

    public enum MenuType {
        InGame,
        MainMenu
    }

    /// <summary>
    /// Compared with lastMenuLanguage every frame, so assigning it from outside, as
    /// ShowMenus_InGame does, is enough to rebuild the menu in the new language.
    /// </summary>
    public Language menuLanguage;
    /// <summary>
    /// Starts at En, the enum default, so a menu that starts in Fa is rebuilt on the first Update
    /// while one that starts in En is not.
    /// </summary>
    private Language lastMenuLanguage;

    public MenuType menuType = MenuType.MainMenu;
    public GameObject menuContainer;
    /// <summary>
    /// Set by ShowMenu from the help button's scale, so ResumeEvent brings the button back only if
    /// it was visible before the menu opened.
    /// </summary>
    public bool hasHelpButtonBefore = false;

    public GameObject creditsContainer;
    public GameObject creditsBackground;

    /// <summary>
    /// Starts a fresh game: empties the using slot and inventory, deletes the episode save file if
    /// present, stops and hides the timer, then fades the menu labels and loads E1_Intro. Any
    /// exception on the way quits the application.
    /// </summary>
    public void NewGameEvent() {
        try {
            if (!GameGlobalProperties.CanUseMenuItems) {
                return;
            }

            GlobalProperties.UsingSlot.RemoveItem();

            Transform tNewGameDialog = menuContainer.transform.Find("NewGameDialog");
            tNewGameDialog.gameObject.SetActive(false);
            GlobalProperties.GameController.isGameFinished = false;

            // Cleared before the fade starts, so a second click during the fade returns at the
            // guard above instead of starting another load.
            GameGlobalProperties.CanUseMenuItems = false;

            // Delete Save Game
            if (File.Exists(GameGlobalProperties.Episode1_SaveGamePath)) {
                File.Delete(GameGlobalProperties.Episode1_SaveGamePath);
                // Settings are reset only when a save file existed; with no save file the current
                // settings are kept.
                GlobalProperties.GameController.ResetGameSettings();
            }

            // Delete Inventory Items
            GlobalProperties.Inventory.RemoveAllItem();

            // Reset Timer Values
            GlobalProperties.ReverseTimer.StopTimer();
            GlobalProperties.ReverseTimer.gameObject.GetComponent<GlobalAcidMachineTimer>().visible = false;

            // Resume Game Playing
            Time.timeScale = 1;

            GameGlobalProperties.PuzzleHelper.Invisible();
            GlobalProperties.GameController.HideSubTitle();

            // Start New Game
            LoadRoom("E1_Intro");
        }
        catch {
            Application.Quit();
        }
    }

    /// <summary>
    /// Only hides the dialog; nothing else changed by ShowNewGameQuestion needs undoing.
    /// </summary>
    public void NewGameCancel() {
        Transform tNewGameDialog = menuContainer.transform.Find("NewGameDialog");
        tNewGameDialog.gameObject.SetActive(false);
    }

    public void ShowNewGameQuestion() {
        Transform tNewGameDialog = menuContainer.transform.Find("NewGameDialog");

        // Language is compared as an exact string, so any value other than "EN" or "FA" leaves the
        // dialog hidden.
        if (GlobalProperties.GameController.Language == "EN") {
            tNewGameDialog.gameObject.SetActive(true);

            tNewGameDialog.transform.Find("Text_EN").gameObject.SetActive(true);
            tNewGameDialog.transform.Find("Text_FA").gameObject.SetActive(false);
        }
        else if (GlobalProperties.GameController.Language == "FA") {
            tNewGameDialog.gameObject.SetActive(true);

            tNewGameDialog.transform.Find("Text_EN").gameObject.SetActive(false);
            tNewGameDialog.transform.Find("Text_FA").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the non-_EN NewGame, Resume, Credits and Settings labels to opaque or fully transparent
    /// black; Quit and the _EN labels keep their colour.
    /// </summary>
    public void TextVisibility(bool state) {
        Color visible = Color.black;
        Color invisible = Color.black;
        invisible.a = 0;

        Color newColor = state ? visible : invisible;

        GetComponent<SetMenuItems>().NewGame.color = newColor;
        GetComponent<SetMenuItems>().Resume.color = newColor;
        GetComponent<SetMenuItems>().Credits.color = newColor;
        GetComponent<SetMenuItems>().Settings.color = newColor;
    }

    /// <summary>
    /// Starts the fade chain; the scene loads only when the chain reaches zero alpha.
    /// </summary>
    private void LoadRoom(string roomName) {
        StartCoroutine(HideTexts(roomName));
    }

    /// <summary>
    /// Fades every menu label, then loads roomName: each pass waits 0.05 s, lowers alpha by 0.05
    /// from the NewGame label's current value and starts a new copy of itself. From alpha 1 that is
    /// about twenty passes, roughly one second.
    /// </summary>
    IEnumerator HideTexts(string roomName) {
        // WaitForSeconds counts scaled time, which is why NewGameEvent sets Time.timeScale to 1
        // before the fade; at 0 this wait would never end.
        yield return new WaitForSeconds(0.05f);

        // NewGame is the reference colour and all ten labels take it, so they fade together even
        // if they started with different colours.
        Color color = GetComponent<SetMenuItems>().NewGame.color;
        color.a -= 0.05f;

        GetComponent<SetMenuItems>().NewGame.color = color;
        GetComponent<SetMenuItems>().Resume.color = color;
        GetComponent<SetMenuItems>().Credits.color = color;
        GetComponent<SetMenuItems>().Settings.color = color;
        GetComponent<SetMenuItems>().Quit.color = color;

        GetComponent<SetMenuItems>().NewGame_EN.color = color;
        GetComponent<SetMenuItems>().Resume_EN.color = color;
        GetComponent<SetMenuItems>().Credits_EN.color = color;
        GetComponent<SetMenuItems>().Settings_EN.color = color;
        GetComponent<SetMenuItems>().Quit_EN.color = color;

        // Tested with <= rather than == because repeated subtraction of 0.05 need not land exactly
        // on zero.
        if (color.a <= 0) {
            SceneManager.LoadScene(roomName);
        }
        else {
            StartCoroutine(HideTexts(roomName));
        }
    }

    /// <summary>
    /// Closes the pause menu, hides puzzle help and subtitles, restores the help button if ShowMenu
    /// saw it visible, and shows the settings button through HideMenu(true).
    /// </summary>
    public void ResumeEvent() {
        // Play FX On "ButtonClick"
        GlobalProperties.AudioManager.Play("FX_TurnPage", true);

        GameGlobalProperties.PuzzleHelper.Invisible();
        GlobalProperties.GameController.HideSubTitle();
        if (hasHelpButtonBefore) {
            GameGlobalProperties.ShowPuzzleButton();
        }

        HideMenu(true);
    }

    /// <summary>
    /// Unpauses and collapses the main menu and settings submenu, found through the
    /// GameController's Canvas; the settings button is shown at 0.7 scale only when
    /// showSettingsButton is true. ResetUI then rescales the language copies.
    /// </summary>
    public void HideMenu(bool showSettingsButton = false) {
        // Resume Game Playing
        Time.timeScale = 1;
        GameGlobalProperties.CanUseMenuItems = true;

        // Find The Menu Objects(Parent)
        Transform menuObj = GlobalProperties.GameController.transform.Find("Canvas");
        Transform menus = menuObj.Find("MenuManager").transform.Find("Menus");

        // Hide MainMenu
        Transform mainMenu = menus.transform.Find("MainMenu");
        mainMenu.GetComponent<RectTransform>().transform.localScale = Vector3.zero;

        // Hide SettingsSubMenu
        Transform settingsSubMenu = menus.transform.Find("SettingsSubMenu");
        settingsSubMenu.GetComponent<RectTransform>().transform.localScale = Vector3.zero;

        // SettingsButtonContainer Visibility
        Transform settingsButtonContainer = menuObj.Find("SettingsButtonContainer");
        settingsButtonContainer.GetComponent<RectTransform>().transform.localScale = showSettingsButton ? new Vector3(0.7f, 0.7f, 0.7f) : Vector3.zero;

        ResetUI();
    }

    public void ShowMenu() {
        // Play FX On "ButtonClick"
        GlobalProperties.AudioManager.Play("FX_TurnPage", true);

        // Read before HidePuzzleButton below hides the button, so the state from before the menu
        // opened is what gets stored.
        hasHelpButtonBefore = GameGlobalProperties.PuzzleHelpButton.transform.localScale.x > 0;

        // Alpha is forced back to 1 so labels faded out by HideTexts become visible again.
        Color color = GetComponent<SetMenuItems>().NewGame.color;
        color.a = 1;

        GetComponent<SetMenuItems>().NewGame.color = color;
        GetComponent<SetMenuItems>().Resume.color = color;
        GetComponent<SetMenuItems>().Credits.color = color;
        GetComponent<SetMenuItems>().Settings.color = color;
        GetComponent<SetMenuItems>().Quit.color = color;

        GetComponent<SetMenuItems>().NewGame_EN.color = color;
        GetComponent<SetMenuItems>().Resume_EN.color = color;
        GetComponent<SetMenuItems>().Credits_EN.color = color;
        GetComponent<SetMenuItems>().Settings_EN.color = color;
        GetComponent<SetMenuItems>().Quit_EN.color = color;

        // Pause Playing Game
        Time.timeScale = 0;
        // Set true so the guard in NewGameEvent passes again after it cleared the flag.
        GameGlobalProperties.CanUseMenuItems = true;

        // Find The Menu Objects(Parent)
        GameObject menuObj = GlobalProperties.GameController.transform.Find("Canvas").gameObject;
        var menuParent = menuObj.transform.Find("MenuManager").transform;
        var menu = menuParent.transform.Find("Menus");

        // Find The Menu Child
        GameObject mainMenu = menu.transform.Find("MainMenu").gameObject;
        GameObject settingsSubMenu = menu.transform.Find("SettingsSubMenu").gameObject;

        // MainMenu Visibility
        mainMenu.GetComponent<RectTransform>().transform.localScale = new Vector3(1f, 1f, 1f);

        // SettingsSubMenu Visibility
        settingsSubMenu.GetComponent<RectTransform>().transform.localScale = Vector3.zero;

        // Settings Button
        GameObject settingsButtonContainer = menuObj.transform.Find("SettingsButtonContainer").gameObject;
        settingsButtonContainer.GetComponent<RectTransform>().transform.localScale = Vector3.zero;

        // Hide Help Button
        GameGlobalProperties.HidePuzzleButton();

        ResetUI();
    }

    /// <summary>
    /// Restarts an active CreditsInGame found by type search; this component holds no reference to
    /// it.
    /// </summary>
    public void CreditEvent() {
        // Play FX On "ButtonClick"
        GlobalProperties.AudioManager.Play("FX_TurnPage", true);

        // Setting UI Container
        CreditsInGame creditEvent = FindObjectOfType<CreditsInGame>();
        creditEvent.RestartCredits();
    }

    public void SettingsEvent() {
        // Play FX On "ButtonClick"
        GlobalProperties.AudioManager.Play("FX_TurnPage", true);

        // Setting UI Container 
        Transform settingsSubMenu = menuContainer.transform.Find("SettingsSubMenu");
        // Scale 1 opens the submenu; SaveSettingsEvent and ReturnToMainMenuEvent close it by
        // scaling it back to zero.
        settingsSubMenu.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Persists the slider values that SettingsRealTimeUpdate has already applied live, then closes
    /// the submenu. ReloadSettings reads these same PlayerPrefs keys.
    /// </summary>
    public void SaveSettingsEvent(GameObject settingsSubMenu) {
        // Play FX On "ButtonClick"
        GlobalProperties.AudioManager.Play("FX_TurnPage", true);

        SettingsRealTimeUpdate settings = settingsSubMenu.GetComponent<SettingsRealTimeUpdate>();
        float newSfx = settings.new_float_sfx;
        float newMusic = settings.new_float_music;
        float newBrightness = settings.new_float_brightness;

        PlayerPrefs.SetFloat("settings_SFX", newSfx);
        PlayerPrefs.SetFloat("settings_Music", newMusic);
        PlayerPrefs.SetFloat("settings_Brightness", newBrightness);

        Transform tSettingsSubMenu = menuContainer.transform.Find("SettingsSubMenu");
        tSettingsSubMenu.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Cancels the settings: closes the submenu and reloads the stored values, which resets the
    /// sliders and reapplies the saved volume and brightness, dropping any unsaved slider changes.
    /// </summary>
    public void ReturnToMainMenuEvent(GameObject settingsSubMenu) {
        // Play FX On "ButtonClick"
        GlobalProperties.AudioManager.Play("FX_TurnPage", true);

        // Find UI Container
        GameObject menuObj = GameObject.Find("MenuManager").transform.Find("Menus").gameObject;
        Transform tSettingsSubMenu = menuObj.transform.Find("SettingsSubMenu");

        // Setting UI Container
        tSettingsSubMenu.transform.localScale = Vector3.zero;

        SettingsRealTimeUpdate settings = settingsSubMenu.GetComponent<SettingsRealTimeUpdate>();
        settings.ReloadSettings();
    }

    void Start() {
    }

    void Update() {
        // Polls for a language change, so setting menuLanguage from outside needs no extra call.
        if (lastMenuLanguage != menuLanguage) {
            ResetUI();
            lastMenuLanguage = menuLanguage;
        }
    }

    /// <summary>
    /// Collapses both language copies of the main menu items and settings submenu, and the settings
    /// submenu itself, then scales up the copies for menuLanguage. Any language other than En gets
    /// the Fa copies. The settings submenu stays at zero, so this call also closes settings.
    /// </summary>
    public void ResetUI() {
        var menu = menuContainer.transform.Find("MainMenu");

        // MainMenu
        Transform tMainMenuEN = menu.transform.Find("MenuItems_EN");
        Transform tMainMenuFA = menu.transform.Find("MenuItems_FA");

        // SettingsSubMenu
        Transform tSettingsMenu = menuContainer.transform.Find("SettingsSubMenu");
        Transform tSettingsSubMenuEN = tSettingsMenu.transform.Find("SubMenu_EN");
        Transform tSettingsSubMenuFA = tSettingsMenu.transform.Find("SubMenu_FA");

        tMainMenuEN.transform.localScale = Vector3.zero;
        tMainMenuFA.transform.localScale = Vector3.zero;

        tSettingsMenu.transform.localScale = Vector3.zero;
        tSettingsSubMenuEN.transform.localScale = Vector3.zero;
        tSettingsSubMenuFA.transform.localScale = Vector3.zero;

        // Makes the four labels handled by TextVisibility opaque again after a fade.
        TextVisibility(true);

        if (menuLanguage == Language.En) {
            tMainMenuEN.transform.localScale = new Vector3(1f, 1f, 1f);
            tMainMenuFA.transform.localScale = Vector3.zero;

            tSettingsSubMenuFA.transform.localScale = Vector3.zero;
            tSettingsSubMenuEN.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else {
            tMainMenuFA.transform.localScale = new Vector3(1f, 1f, 1f);
            tMainMenuEN.transform.localScale = Vector3.zero;

            tSettingsSubMenuEN.transform.localScale = Vector3.zero;
            tSettingsSubMenuFA.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void QuitGame() {
        // Application.Quit has no effect in the Unity editor, so there the log line is the only
        // visible result.
        Debug.Log("Aplication.Quit");
        Application.Quit();
    }
}
