/*
 * Covers the path from boot through the splash screen to the menus, and the actions of those
 * menus. It checks first-run settings defaults and the master room's states, and the
 * language-dependent splash, main and in-game menus. It also checks new game and resume against
 * the save file, the settings sliders with their effect on mixers and exposure, and the credits,
 * teaser, ending and game-over scenes. Most tests call BootGame first. Menu hooks Boot.BuildScene
 * to sceneLoaded so the menu scene is built when it loads.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class BootMenuTests : GameTest
{

    /// <summary>
    /// Loads E1_Menu with Boot.BuildScene attached to sceneLoaded. StandIn.Run(2) lets the load and
    /// build finish before the handler on the object named Menu is returned.
    /// </summary>
    static MenuEventHandler Menu()
    {
        SceneManager.sceneLoaded += Boot.BuildScene;
        SceneManager.LoadScene("E1_Menu");
        StandIn.Run(2);
        return GameObject.Find("Menu").GetComponent<MenuEventHandler>();
    }

    [Fact]
    public void BootWritesMissingSettingsCreatesMasterRoomAndLoadsSplash()
    {
        // Only Music is preset, so boot must fill in SFX with 60 and Brightness with 0.5 while
        // keeping Music at 20. The settings sliders then show those three values twice over.
        PlayerPrefs.SetFloat("settings_Music", 20);
        var gameController = BootGame();

        Assert.Equal(60, PlayerPrefs.GetFloat("settings_SFX"));
        Assert.Equal(20, PlayerPrefs.GetFloat("settings_Music"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("settings_Brightness"));
        // The master room "*" is created with state ids 1 to 9, and state 4 (index 3) carries the
        // values false, 5 and 12.
        Assert.Equal(Enumerable.Range(1, 9), Room("*").States.Select(s => s.Id));
        Assert.Equal(new object[] { false, 5, 12 }, Room("*").States[3].Values);
        Assert.Equal("E1_SplashScreen", Scene);
        var sliders = gameController.transform.Find("Canvas/MenuManager/Menus/SettingsSubMenu").GetComponentsInChildren<Slider>();
        Assert.Equal(new[] { 60, 20, 0.5f, 60, 20, 0.5f }, sliders.Select(s => s.value));
        Assert.False(gameController.IsDialogBoxOpen);
    }

    [Fact]
    public void SplashShowsTheLanguageSpriteThenFadesToTheMenu()
    {
        SceneManager.sceneLoaded += Boot.BuildScene;
        // With the language set to FA the splash shows the Persian sprite. The scene is still
        // current after seven seconds and has switched to the menu one second later.
        BootGame().Language = "FA";
        StandIn.Frame();
        var handler = Object.FindObjectOfType<SplashScreenHandler>();
        Assert.Same(handler.persianImage, handler.splashImage.sprite);

        StandIn.RunSeconds(7);
        Assert.Equal("E1_SplashScreen", Scene);
        StandIn.RunSeconds(1);
        Assert.Equal("E1_Menu", Scene);
    }

    [Fact]
    public void MainMenuHidesResumeWithoutSaveAndSwapsLanguage()
    {
        // No save file exists, so every resume button is inactive. The main-menu music starts
        // within two seconds, and the in-game settings button stays hidden on the menu.
        Assert.False(File.Exists(SavePath));
        BootGame();
        var menu = Menu();
        var items = menu.menuContainer.transform.Find("MainMenu");

        Assert.All(menu.GetComponent<ShowMenus>().resumeButtons, b => Assert.False(b.activeSelf));
        StandIn.RunSeconds(2);
        Assert.True(Playing("Music_MainMenu"));
        Assert.Equal(Vector3.zero, GlobalProperties.GameController.transform.Find("Canvas/SettingsButtonContainer").localScale);
        Assert.Equal(new Vector3(1, 1, 1), items.Find("MenuItems_EN").localScale);

        // Changing menuLanguage takes effect on the next frame, hiding the English item group and
        // showing the Persian one.
        menu.menuLanguage = MenuEventHandler.Language.Fa;
        StandIn.Frame();
        Assert.Equal(Vector3.zero, items.Find("MenuItems_EN").localScale);
        Assert.Equal(new Vector3(1, 1, 1), items.Find("MenuItems_FA").localScale);
    }

    [Fact]
    public void NewGameAsksOverASaveThenClearsTheGameAndLoadsTheIntro()
    {
        // A one-byte save file is enough for the new-game question to appear with its English
        // text; Cancel closes it again.
        MakeSaveFile(new byte[] { 1 });
        BootGame();
        var menu = Menu();
        var dialog = menu.menuContainer.transform.Find("NewGameDialog").gameObject;
        menu.ShowNewGameQuestion();
        Assert.True(dialog.activeSelf && dialog.transform.Find("Text_EN").gameObject.activeSelf);
        Assert.False(dialog.transform.Find("Text_FA").gameObject.activeSelf);
        menu.NewGameCancel();
        Assert.False(dialog.activeSelf);

        // Game state is changed in several places: a held knife, state 1 of the master room, the
        // keypad flag and LED text, and a running timer. The assertions after NewGameEvent show
        // that each of these is reset.
        var usingSlot = Hold("E1R1Knife");
        Room("*").States[0].IsChanged = KeypadButton.accessGranted = true;
        var led = GameObject.Find("SafeKeypadContainer").transform.Find("Keypad/LED").GetComponent<Text>();
        led.text = "20";
        GlobalProperties.ReverseTimer.StartTimer();
        menu.ShowNewGameQuestion();
        // NewGameEvent is called twice in a row, and a single reset is still expected: the menu
        // scene is current at 0.8 s and the intro is loaded by 1.2 s.
        menu.NewGameEvent();
        menu.NewGameEvent();

        Assert.False(File.Exists(SavePath) || dialog.activeSelf || GlobalProperties.ReverseTimer.isWorking || State("*", 1));
        Assert.False(KeypadButton.accessGranted);
        Assert.Equal("", led.text);
        Assert.Empty(GlobalProperties.Inventory.items);
        Assert.Null(usingSlot.item);
        StandIn.RunSeconds(0.8f);
        Assert.Equal("E1_Menu", Scene);
        StandIn.RunSeconds(0.4f);
        Assert.Equal("E1_Intro", Scene);
    }

    [Fact]
    public void ResumeWithoutAReadableSaveStartsRoomOne()
    {
        // Three bytes that don't form a readable save make Resume fall back to E1_R1, where the
        // in-game settings button appears at scale 0.7.
        MakeSaveFile(new byte[] { 1, 2, 3 });
        BootGame();
        Menu().ResumeEvent();
        StandIn.Frame();

        Assert.Equal("E1_R1", Scene);
        Assert.Equal(new Vector3(0.7f, 0.7f, 0.7f), GlobalProperties.GameController.transform.Find("Canvas/SettingsButtonContainer").localScale);
    }

    [Fact]
    public void SettingsSlidersDriveMixersAndExposureAndAreSavedOrReverted()
    {
        BootGame();
        var menu = Menu();
        var settings = menu.menuContainer.transform.Find("SettingsSubMenu").GetComponent<SettingsRealTimeUpdate>();
        menu.SettingsEvent();
        (settings.sfx_en.value, settings.music_en.value, settings.brightness_en.value) = (80, 40, 0.8f);
        StandIn.Frame();

        GlobalProperties.AudioManager.fxMixerGroup.audioMixer.GetFloat("SFX", out var sfx);
        GlobalProperties.AudioManager.musicMixerGroup.audioMixer.GetFloat("Music", out var music);
        Assert.Equal((25f, -15f), (sfx, music));
        var exposure = Camera.main.GetComponent<PostProcessingBehaviour>().profile.colorGrading.settings.basic.postExposure;
        Assert.Equal(2.4f, exposure, 4);

        // Saving writes the three PlayerPrefs keys, copies the values into the SubMenu_FA sliders
        // and hides the settings panel.
        menu.SaveSettingsEvent(settings.gameObject);
        Assert.Equal((80f, 40f, 0.8f), (PlayerPrefs.GetFloat("settings_SFX"), PlayerPrefs.GetFloat("settings_Music"), PlayerPrefs.GetFloat("settings_Brightness")));
        var stored = GlobalProperties.GameController.transform.Find("Canvas/MenuManager/Menus/SettingsSubMenu/SubMenu_FA");
        Assert.Equal(new[] { 80, 40, 0.8f }, stored.GetComponentsInChildren<Slider>().Select(s => s.value));
        Assert.Equal(Vector3.zero, settings.transform.localScale);

        // Leaving through ReturnToMainMenuEvent without saving reverts the changed slider to the
        // stored 80 and leaves PlayerPrefs as they were.
        settings.sfx_en.value = 10;
        menu.ReturnToMainMenuEvent(settings.gameObject);
        Assert.Equal(80, settings.sfx_en.value);
        Assert.Equal(80, PlayerPrefs.GetFloat("settings_SFX"));

        // In a game room, DisablePPE turns off the camera's post-processing behaviour by the next
        // frame.
        Enter("E1_R1", () => { });
        GameGlobalProperties.DisablePPE();
        StandIn.Frame();
        Assert.False(Camera.main.GetComponent<PostProcessingBehaviour>().enabled);

        // ResetPlayerPrefs.Reset removes the stored settings keys.
        new GameObject().AddComponent<ResetPlayerPrefs>().Reset();
        Assert.False(PlayerPrefs.HasKey("settings_SFX"));
    }

    [Fact]
    public void InGameMenuPausesAndResumeRestoresTheHelpButtonIfItWasShown()
    {
        BootGame();
        var handler = Object.FindObjectOfType<InGameMenuHandler>();
        var menu = GameObject.Find("MenuManager").GetComponent<MenuEventHandler_InGame>();
        var help = GameGlobalProperties.PuzzleHelpButton.transform;
        var settingsButton = handler.transform;

        // The help button is shown first so the test can check that opening the menu hides it and
        // Resume brings it back. Opening the menu also sets timeScale to 0, and Resume restores 1.
        GameGlobalProperties.ShowPuzzleButton();
        handler.ShowMenus();
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new Vector3(1, 1, 1), menu.menuContainer.transform.Find("MainMenu").localScale);
        Assert.Equal(Vector3.zero, settingsButton.localScale);
        Assert.Equal(Vector3.zero, help.localScale);
        menu.ResumeEvent();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new Vector3(0.7f, 0.7f, 0.7f), settingsButton.localScale);
        Assert.Equal(new Vector3(0.7f, 0.7f, 0.7f), help.localScale);

        // With the help button hidden before the menu opens, Resume must leave it hidden. The FA
        // language together with ShowMenus_InGame makes the Persian item group visible.
        GameGlobalProperties.HidePuzzleButton();
        GlobalProperties.GameController.Language = "FA";
        menu.gameObject.AddComponent<ShowMenus_InGame>();
        StandIn.Run(2);
        menu.ShowMenu();
        Assert.Equal(new Vector3(1, 1, 1), menu.menuContainer.transform.Find("MainMenu/MenuItems_FA").localScale);
        menu.ResumeEvent();
        Assert.Equal(Vector3.zero, help.localScale);
        Assert.Equal(Vector3.zero, menu.menuContainer.transform.Find("MainMenu").localScale);

        // The credits objects are wired by hand. One frame later the Persian image and logo are
        // active and the English ones are not, because the language is still FA.
        var credits = Make<CreditsInGame>("Credits");
        credits.creditsBackground = new GameObject("CreditsBackground");
        credits.creditsContainer = new GameObject("CreditsContainer");
        credits.creditsObject = new GameObject("CreditsObject", typeof(Animator));
        var animation = credits.creditsObject.AddComponent<Credits_Animation>();
        (animation.logo_EN, animation.logo_FA) = (new GameObject("Logo_EN", typeof(Animator)), new GameObject("Logo_FA", typeof(Animator)));
        (animation.imageEn, animation.imageFa) = (new GameObject("Image_EN"), new GameObject("Image_FA"));
        StandIn.Frame();
        Assert.True(animation.imageFa.activeSelf && animation.logo_FA.activeSelf);
        Assert.False(animation.imageEn.activeSelf || animation.logo_EN.activeSelf);
        // CreditEvent sets the logo animator's Reset flag and shows the credits container, and
        // End_Credits hides the container again.
        menu.CreditEvent();
        Assert.True(animation.logo_FA.GetComponent<Animator>().GetBool("Reset"));
        Assert.Equal(new Vector3(1, 1, 1), credits.creditsContainer.transform.localScale);
        credits.gameObject.AddComponent<End_Credits>().EndCredits();
        Assert.Equal(Vector3.zero, credits.creditsContainer.transform.localScale);
    }

    [Fact]
    public void CreditsTapGoesToTheMenuOrToTheTeaserOnceTheGameIsFinished()
    {
        // A tap on the credits returns to the menu unless isGameFinished is set, in which case it
        // loads the episode 2 teaser.
        var gameController = BootGame();
        Make<Credits_Setting>("Credits").faLogo = new GameObject("Logo_FA", typeof(Animator));
        gameController.Language = "FA";
        StandIn.Frame();
        Assert.True(GameObject.Find("Logo_FA").GetComponent<Animator>().GetBool("Start"));
        StandIn.Tap(10, 10);
        Assert.Equal("E1_Menu", Scene);

        gameController.isGameFinished = true;
        Make<Credits_Setting>("Credits").enLogo = new GameObject("Logo_EN", typeof(Animator));
        gameController.Language = "EN";
        StandIn.Tap(10, 10);
        Assert.Equal("E1_Episode2Teaser", Scene);
    }

    [Fact]
    public void TeaserFadesOutToTheMenuAfterATapOnceFadedIn()
    {
        BootGame();
        // The first tap leads to E1_SplashScreen with the Persian teaser inactive. A second tap,
        // 1.5 s later, reaches E1_Menu.
        var teaser = Make<Teaser_Manager>("Teaser", default, typeof(CameraFade));
        teaser.teaser_EN = new GameObject("Teaser_EN");
        teaser.teaser_FA = new GameObject("Teaser_FA");
        StandIn.Frame();
        teaser.OnTap();
        StandIn.RunSeconds(1.5f);
        Assert.Equal("E1_SplashScreen", Scene);
        Assert.False(teaser.teaser_FA.activeSelf);

        teaser.OnTap();
        StandIn.RunSeconds(1.5f);
        Assert.Equal("E1_Menu", Scene);
    }

    [Fact]
    public void EndingVideoLeadsToCreditsAndGameOverReloadsTheSave()
    {
        var gameController = BootGame();
        // Ending the video player moves on to E1_Credits on the next frame.
        var ending = Make<E1_Ending>("Ending", default, typeof(VideoPlayer));
        ending.player = ending.GetComponent<VideoPlayer>();
        StandIn.Frame();
        ending.player.End();
        StandIn.Frame();
        Assert.Equal("E1_Credits", Scene);

        gameController.Language = "FA";
        // A knife is held so the game-over sequence can be seen clearing the slot: it is still
        // filled at 4.9 s and empty at 5.1 s.
        var usingSlot = Hold("E1R1Knife");
        var gameOver = Make<E1_GameOver>("GameOver");
        gameOver.textObject = gameOver.gameObject.AddComponent<Text>();
        // Under FA the text shown is persianText converted into joined presentation-form
        // characters, not the raw string.
        gameOver.persianText = "بچه";
        StandIn.Frame();
        Assert.Equal("\uFEEA\uFB7D\uFE91", gameOver.textObject.text);
        StandIn.RunSeconds(4.9f);
        Assert.NotNull(usingSlot.item);
        StandIn.RunSeconds(0.2f);
        Assert.Null(usingSlot.item);
    }
}
