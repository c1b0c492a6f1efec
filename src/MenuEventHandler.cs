/*
 * Handles the main and in-game menu buttons: new game, resume, credits, settings and quit. ResetUI
 * lays out the English or Persian menu by scaling containers to one or zero, and Update reruns it
 * whenever menuLanguage changes. New Game clears the save, inventory, timer and hints, then
 * HideTexts fades the menu text and loads the intro scene; Resume hands off to the game
 * controller's LoadGame. Settings sliders are written to PlayerPrefs on save and reloaded on
 * cancel. Start must run first, since it fetches settingsButton and unlocks CanUseMenuItems.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

public class MenuEventHandler : MonoBehaviour
{
    public enum MenuType
    {
        InGame,
        MainMenu
    }

    /// <summary>
    /// Only MainMenu gets its items shown by ResetUI; with InGame every container stays at zero
    /// scale.
    /// </summary>
    public MenuType menuType = MenuType.MainMenu;

    public enum Language
    {
        En, Fa
    }

    public Language menuLanguage;
    /// <summary>
    /// Holds the last language ResetUI ran for. It starts at En, so a Fa menu is laid out once more
    /// on the first Update.
    /// </summary>
    Language lastMenuLanguage;

    public GameObject menuContainer;

    GameObject settingsButton;

    public void NewGameEvent()
    {
        try {
            // Played before the CanUseMenuItems check, so a locked click still makes the sound.
            GlobalProperties.AudioManager.Play("FX_TurnPage", true);

            if (GameGlobalProperties.CanUseMenuItems == false) {
                return;
            }

            GlobalProperties.UsingSlot.RemoveItem();

            var newGameDialog = menuContainer.transform.Find("NewGameDialog");
            newGameDialog.gameObject.SetActive(false);

            GlobalProperties.GameController.isGameFinished = false;
            // Locks the menu so further New Game clicks during the fade return early; Start
            // unlocks it.
            GameGlobalProperties.CanUseMenuItems = false;

            // First throws if no music is named Music_MainMenu. Any exception in this method ends
            // up in the catch, which quits the application.
            var music = GlobalProperties.AudioManager.musics.Where(c => c.name == "Music_MainMenu").First();
            music.source.Stop();

            // Game settings are reset only when a save file existed and was deleted.
            if (File.Exists(GameGlobalProperties.Episode1_SaveGamePath)) {
                File.Delete(GameGlobalProperties.Episode1_SaveGamePath);
                GlobalProperties.GameController.ResetGameSettings();
            }

            GlobalProperties.Inventory.RemoveAllItem();

            // Acid Machine Timer
            GlobalProperties.ReverseTimer.StopTimer();
            GlobalProperties.ReverseTimer.gameObject.GetComponent<GlobalAcidMachineTimer>().visible = false;

            // Restores normal time, which also matters for HideTexts: its WaitForSeconds uses
            // scaled time and would never finish at a time scale of zero.
            Time.timeScale = 1;

            GameGlobalProperties.PuzzleHelper.Invisible();

            GlobalProperties.GameController.HideSubTitle();

            LoadRoom("E1_Intro");
        }
        catch{
            Application.Quit();
        }
    }

    public void NewGameCancel()
    {
        var newGameDialog = menuContainer.transform.Find("NewGameDialog");
        newGameDialog.gameObject.SetActive(false);
    }

    public void ShowNewGameQuestion()
    {
        try {
            // If no save file exists at the game controller's path, there is nothing to overwrite,
            // so New Game starts without asking. An exception here skips that and shows the dialog
            // instead.
            var path = GlobalProperties.GameController.folder + "/" + GlobalProperties.GameController.saveFileName + ".sg";

            if (!File.Exists(path)) {
                NewGameEvent();
                return;
            }
        }
        catch {
        }

        var newGameDialog = menuContainer.transform.Find("NewGameDialog");
        // The dialog opens only for language EN or FA, with the matching text shown and the other
        // hidden.
        if (GlobalProperties.GameController.Language == "EN") {
            newGameDialog.gameObject.SetActive(true);
            newGameDialog.transform.Find("Text_EN").gameObject.SetActive(true);
            newGameDialog.transform.Find("Text_FA").gameObject.SetActive(false);
        }
        else if (GlobalProperties.GameController.Language == "FA") {
            newGameDialog.gameObject.SetActive(true);
            newGameDialog.transform.Find("Text_EN").gameObject.SetActive(false);
            newGameDialog.transform.Find("Text_FA").gameObject.SetActive(true);
        }
    }

    private void LoadRoom(string roomName)
    {
        StartCoroutine(HideTexts(roomName));
    }

    /// <summary>
    /// Sets the five main texts to opaque or fully transparent black; the _EN variants are left
    /// unchanged.
    /// </summary>
    public void TextVisibility(bool state)
    {
        var visible = Color.black;
        var invisible = Color.black;
        invisible.a = 0;
        var color = state ? visible : invisible;
        this.GetComponent<SetMenuItems>().NewGame.color = color;
        this.GetComponent<SetMenuItems>().Resume.color = color;
        this.GetComponent<SetMenuItems>().Credits.color = color;
        this.GetComponent<SetMenuItems>().Settings.color = color;
        this.GetComponent<SetMenuItems>().Quit.color = color;
    }

    /// <summary>
    /// Fades all ten menu texts together by 0.05 alpha every 0.05 seconds, starting from NewGame's
    /// alpha, and starts a fresh copy of itself for each step. From alpha 1 that takes about 20
    /// steps, roughly one second, before the scene loads.
    /// </summary>
    private IEnumerator HideTexts(string roomName)
    {
        yield return new WaitForSeconds(0.05f);

        var color = this.GetComponent<SetMenuItems>().NewGame.color;
        color.a -= 0.05f;
        this.GetComponent<SetMenuItems>().NewGame.color = color;
        this.GetComponent<SetMenuItems>().Resume.color = color;
        this.GetComponent<SetMenuItems>().Credits.color = color;
        this.GetComponent<SetMenuItems>().Settings.color = color;
        this.GetComponent<SetMenuItems>().Quit.color = color;

        this.GetComponent<SetMenuItems>().NewGame_EN.color = color;
        this.GetComponent<SetMenuItems>().Resume_EN.color = color;
        this.GetComponent<SetMenuItems>().Credits_EN.color = color;
        this.GetComponent<SetMenuItems>().Settings_EN.color = color;
        this.GetComponent<SetMenuItems>().Quit_EN.color = color;

        if (color.a <= 0)
        {
            SceneManager.LoadScene(roomName);
        }
        else
            StartCoroutine(HideTexts(roomName));
    }

    public void ResumeEvent(){
        GlobalProperties.AudioManager.Play("FX_TurnPage", true);
        GlobalProperties.UsingSlot.RemoveItem();

        var music = GlobalProperties.AudioManager.musics.Where(c => c.name == "Music_MainMenu").First();
        music.source.Stop();
        GameGlobalProperties.PuzzleHelper.Invisible();
        GlobalProperties.GameController.HideSubTitle();

        // When LoadGame returns false, play starts in room 1 of episode 1, and the settings button
        // is shown at 0.7 scale; settingsButton is assigned in Start.
        if (GlobalProperties.GameController.LoadGame() == false)
        {
            GlobalProperties.GameController.LoadRoom(1, 1);
            settingsButton.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
    }

    public void CreditEvent()
    {
        GlobalProperties.AudioManager.Play("FX_TurnPage", true);

        var music = GlobalProperties.AudioManager.musics.Where(c => c.name == "Music_MainMenu").First();
        music.source.Stop();
        SceneManager.LoadScene("E1_Credits");
    }

    public void SettingsEvent()
    {
        GlobalProperties.AudioManager.Play("FX_TurnPage", true);

        var settingsSubMenu = menuContainer.transform.Find("SettingsSubMenu");
        settingsSubMenu.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Saves the values held by the submenu's SettingsRealTimeUpdate under three PlayerPrefs keys
    /// and closes the submenu. It also copies them onto both the English and Persian sliders so
    /// either language shows the same values.
    /// </summary>
    public void SaveSettingsEvent(GameObject settingsSubMenu)
    {
        GlobalProperties.AudioManager.Play("FX_TurnPage", true);

        var settings = settingsSubMenu.GetComponent<SettingsRealTimeUpdate>();

        var new_float_sfx = settings.new_float_sfx;
        var new_float_music = settings.new_float_music;
        var new_float_brightness = settings.new_float_brightness;

        PlayerPrefs.SetFloat("settings_SFX", new_float_sfx);
        PlayerPrefs.SetFloat("settings_Music", new_float_music);
        PlayerPrefs.SetFloat("settings_Brightness", new_float_brightness);

        var menuElements = GlobalProperties.GameController.transform.Find("Canvas")
                                .Find("MenuManager").Find("Menus").Find("SettingsSubMenu");

        // Assigning Slider.value also raises each slider's onValueChanged.
        menuElements.Find("SubMenu_EN").Find("FXSlider").GetComponent<UnityEngine.UI.Slider>().value = new_float_sfx;
        menuElements.Find("SubMenu_EN").Find("MusicSlider").GetComponent<UnityEngine.UI.Slider>().value = new_float_music;
        menuElements.Find("SubMenu_EN").Find("BrightnessSlider").GetComponent<UnityEngine.UI.Slider>().value = new_float_brightness;

        menuElements.Find("SubMenu_FA").Find("FXSlider_FA").GetComponent<UnityEngine.UI.Slider>().value = new_float_sfx;
        menuElements.Find("SubMenu_FA").Find("MusicSlider_FA").GetComponent<UnityEngine.UI.Slider>().value = new_float_music;
        menuElements.Find("SubMenu_FA").Find("BrightnessSlider_FA").GetComponent<UnityEngine.UI.Slider>().value = new_float_brightness;
        
        var settingsSubMenuParent = menuContainer.transform.Find("SettingsSubMenu");
        settingsSubMenuParent.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Closes the settings submenu without writing PlayerPrefs and calls ReloadSettings on its
    /// SettingsRealTimeUpdate.
    /// </summary>
    public void ReturnToMainMenuEvent(GameObject settingsSubMenu){
        GlobalProperties.AudioManager.Play("FX_TurnPage", true);
        var settingsSubMenuParent = menuContainer.transform.Find("SettingsSubMenu");
        settingsSubMenuParent.transform.localScale = Vector3.zero;

        var settings = settingsSubMenu.GetComponent<SettingsRealTimeUpdate>();
        settings.ReloadSettings();
    }

    void Start()
    {
        GlobalProperties.UsingSlot.Hide();
        // Hidden here by zero scale; ResumeEvent's fallback shows it again.
        settingsButton = GlobalProperties.GameController.transform.Find("Canvas").transform.Find("SettingsButtonContainer").gameObject;
        settingsButton.transform.localScale = Vector3.zero;
        ResetUI();
        GameGlobalProperties.HidePuzzleButton();
        GameGlobalProperties.CanUseMenuItems = true;
    }

    void Update()
    {
        if (this.lastMenuLanguage != this.menuLanguage)
        {
            ResetUI();
            this.lastMenuLanguage = this.menuLanguage;
        }
    }

    /// <summary>
    /// Sets every container to zero scale first, then scales the chosen language's main menu and
    /// settings content to one. The settings parent stays at zero until SettingsEvent, so that
    /// content stays hidden until then.
    /// </summary>
    private void ResetUI()
    {
        var MainMenu_EN = menuContainer.transform.Find("MainMenu").transform.Find("MenuItems_EN");
        var MainMenu_FA = menuContainer.transform.Find("MainMenu").transform.Find("MenuItems_FA");

        var settingSubMenu = menuContainer.transform.Find("SettingsSubMenu");
        var settingSubMenu_EN = settingSubMenu.transform.Find("SubMenu_EN");
        var settingSubMenu_FA = settingSubMenu.transform.Find("SubMenu_FA");

        MainMenu_EN.transform.localScale = Vector3.zero;
        MainMenu_FA.transform.localScale = Vector3.zero;
        settingSubMenu.transform.localScale = Vector3.zero;
        settingSubMenu_EN.transform.localScale = Vector3.zero;
        settingSubMenu_FA.transform.localScale = Vector3.zero;

        TextVisibility(true);

        if (menuType == MenuType.MainMenu)
        {
            if (menuLanguage == Language.En)
            {
                MainMenu_EN.transform.localScale = new Vector3(1, 1, 1);
                MainMenu_FA.transform.localScale = Vector3.zero;

                settingSubMenu_FA.transform.localScale = Vector3.zero;
                settingSubMenu_EN.transform.localScale = new Vector3(1, 1, 1);
                
            } else
            {
                MainMenu_FA.transform.localScale = new Vector3(1, 1, 1);
                MainMenu_EN.transform.localScale = Vector3.zero;

                settingSubMenu_EN.transform.localScale = Vector3.zero;
                settingSubMenu_FA.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    public void QuitGame()
    {
        // Application.Quit has no effect in the editor, where this log line is the only sign the
        // button worked.
        Debug.Log("Aplication.Quit");
        Application.Quit();
    }
}
