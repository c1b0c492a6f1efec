/*
 * The objects of the game's scenes that the engine would load from its scene files, which are not
 * here: the boot scene's objects, its device check among them (Build), and the two scenes the boot
 * reaches before the player acts, E1_SplashScreen and E1_Menu (BuildScene). Names, tags and fields
 * follow the look-ups in src; art and sound are blank placeholders. The start and the tests share it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static builders for the boot objects: Build runs once at the start, and BuildScene runs on every
/// scene load through the sceneLoaded handler that Program registers. Both make every object with
/// Add and every image with Blank.
/// </summary>
public static class Boot
{
    /// <summary>
    /// Build sorts these names by prefix into the AudioManager's fx and musics arrays. The prefix
    /// also decides whether a sound loops, so a name with neither FX_ nor Music_ goes into no
    /// array.
    /// </summary>
    public static readonly string[] Sounds =
    {
        "FX_Ambient", "FX_Bleep", "FX_Car", "FX_CarDoor", "FX_CarStart", "FX_CrowbarCrank", "FX_CuttingWire",
        "FX_Fall", "FX_Footstep", "FX_GasCan", "FX_Keypad_Button", "FX_Keypad_Fail", "FX_Keypad_Open",
        "FX_OpenFuseBox", "FX_OpenInventory", "FX_Pickup", "FX_PouringGas", "FX_PowerGenerator", "FX_Rope",
        "FX_ScrewDriver", "FX_Summon", "FX_TurnPage", "Music_Background", "Music_Credits", "Music_Full",
        "Music_MainMenu", "Music_Progressive1", "Music_Progressive2", "Music_Progressive3", "Music_Progressive4",
        "Music_Progressive5",
    };

    /// <summary>
    /// Serials of the inventory's ItemInstance assets, one asset each and in this order. Build
    /// names each asset's blank sprite after its serial.
    /// </summary>
    public static readonly string[] Items =
    {
        "E1R1Crowbar", "E1R1Knife", "E1R1BackPack", "E1R3ToolBox", "E1R4GasCan", "E1R6Hose", "E1R7KeyCard", "E1R7Watch",
        "E1R8Password", "E1R8Adapter", "E1R8BlackLight", "E1R8CarKeys", "E1R9HandGun",
    };

    /// <summary>The effects that the scripts stop by name loop, as the music does.</summary>
    static readonly string[] LoopingEffects = { "FX_Ambient", "FX_Car", "FX_PouringGas", "FX_PowerGenerator" };

    public static Sprite Blank(string name)
    {
        // A 1×1 sprite made from a new texture, with its pivot at the lower-left corner
        // (Vector2.zero). Only the name set next tells one blank from another.
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>A UI object under parent (or at the top when parent is null).</summary>
    public static GameObject Add(Transform parent, string name, params Type[] components)
    {
        // RectTransform goes first so the object has it from creation, as UI objects do. The
        // requested components follow in the order given.
        var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        // A null parent leaves the object at the top of the hierarchy, where the DontDestroyOnLoad
        // pass in Build picks it up as a root.
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Adds exactly one component of type T and returns that component, not its GameObject.
    /// </summary>
    public static T Add<T>(Transform parent, string name) where T : Component => Add(parent, name, typeof(T)).GetComponent<T>();

    /// <summary>Creates the boot scene's persistent objects and wakes them as Unity wakes a scene.</summary>
    public static void Build() => StandIn.Build(() =>
    {
        // GameController is a root, so everything built beneath it, Canvas included, is kept
        // across scene loads by the loop at the end.
        var gameController = new GameObject("GameController");
        // The Canvas carries both the raycaster and an EventSystem. The ClickDetector below is
        // given this Canvas as its UI canvas.
        var canvas = Add(gameController.transform, "Canvas", typeof(GraphicRaycaster), typeof(EventSystem)).transform;
        // The in-game menu button: E1_Intro_Director finds its InGameMenuHandler.
        var settingsButton = Add(canvas, "SettingsButtonContainer", typeof(InGameMenuHandler));
        settingsButton.GetComponent<InGameMenuHandler>().settingButton = settingsButton;
        // The using slot is an ItemSlot with a UsingSlot beside it. Its usingSlot field points at
        // itself, and each inventory tile's field points at it too. It is tagged so it can be
        // found by tag.
        var usingSlot = Add<ItemSlot>(canvas, "UsingSlot");
        usingSlot.gameObject.AddComponent<UsingSlot>();
        usingSlot.tag = "UsingSlot";
        usingSlot.usingSlot = usingSlot;
        Add<Image>(usingSlot.transform, "Image");
        Add(canvas, "PuzzleHelpButton", typeof(Helper));
        // Keypad returns the container, so its scale can be set here. Zero scale hides the R1
        // keypad while leaving it active, so its scripts keep running. The safe keypad keeps scale
        // one.
        Keypad(canvas, "KeypadContainer", typeof(E1_R1_KeypadContainer), typeof(KeypadButton)).localScale = Vector3.zero;
        Keypad(canvas, "SafeKeypadContainer", typeof(E1_R7_KeypadContainer), typeof(SafeKeypadButton));
        var menuManager = Add(canvas, "MenuManager", typeof(MenuEventHandler_InGame), typeof(SetMenuItems), typeof(CameraFade));
        // Menus fills the SetMenuItems texts on this same MenuManager and returns the container
        // that the in-game handler holds.
        menuManager.GetComponent<MenuEventHandler_InGame>().menuContainer = Menus(menuManager.transform, "Menus", menuManager.GetComponent<SetMenuItems>());
        // Under the GameController: StartCutScene and the fuse box find the timer among its children.
        var timer = Add(canvas, "Timer", typeof(ReverseTimer), typeof(GlobalAcidMachineTimer));
        timer.GetComponent<ReverseTimer>().secordsToTrigger = 1;
        // The timer's Text is created as a child of the Timer object itself.
        timer.GetComponent<GlobalAcidMachineTimer>().timerText = Add<Text>(timer.transform, "TimerText");
        var instances = Add(gameController.transform, "Instances").transform;
        // TapEffect is the project's class that the first commit uses without placing it.
        gameController.AddComponent<GameController>().tapEffectObject = Add(instances, "TapEffect", typeof(TapEffect), typeof(Animator)).transform;
        var clickDetector = gameController.AddComponent<ClickDetector>();
        clickDetector.UICanvas = canvas.gameObject;
        // layers is appended to, so ClickDetector must already hold a list as soon as it is added.
        clickDetector.layers.Add("Default");
        gameController.AddComponent<Persistent>();

        var inventory = Add<InventoryManager>(null, "Inventory");
        inventory.tag = "Inventory";
        // Nine tiles, Tile (0) to Tile (8), each an ItemSlot with an Image child that points at
        // the shared using slot. ToArray runs the lambda at once, so the tiles exist in order
        // before the next line.
        inventory.tileImages = Enumerable.Range(0, 9).Select(i =>
        {
            var tile = Add<ItemSlot>(inventory.transform, $"Tile ({i})");
            tile.usingSlot = usingSlot;
            Add<Image>(tile.transform, "Image");
            return tile.gameObject;
        }).ToArray();
        // The inventory keeps the using slot's GameObject, whereas each tile keeps its ItemSlot
        // component.
        inventory.usingSlot = usingSlot.gameObject;
        // The window's backdrop, whose onClick is InventoryBackground.ClickEvent.
        inventory.inventoryBackground = Add(inventory.transform, "InventoryBackground", typeof(InventoryBackground));
        inventory.InventoryLeftSidePanel = Add(inventory.transform, "InventoryLeftSidePanel");
        inventory.InventoryRightSidePanel = Add(inventory.transform, "InventoryRightSidePanel");
        // One ItemInstance per serial in Items, in the same order. These are ScriptableObjects
        // with no Transform, so the DontDestroyOnLoad pass never touches them.
        inventory.inventoryItems = Items.Select(serial =>
        {
            var item = ScriptableObject.CreateInstance<ItemInstance>();
            item.serial = serial;
            item.image = Blank(serial);
            return item;
        }).ToArray();

        // A root object scaled by about 1.2 on every axis. It is given two blank sprites named
        // InventoryClosed and InventoryOpen.
        var inventoryButton = Add(null, "InventoryButton", typeof(InventoryButton), typeof(Image)).GetComponent<InventoryButton>();
        inventoryButton.transform.localScale = new Vector3(1.200049f, 1.200049f, 1.200049f);
        inventoryButton.background = Add(inventoryButton.transform, "Background");
        inventoryButton.beforeOpen = Blank("InventoryClosed");
        inventoryButton.afterOpen = Blank("InventoryOpen");

        // Three characters, EL, ELG and MG, each with a blank sprite named after its serial.
        var subtitles = Add<CharacterRepository>(null, "SubtitleContainer");
        subtitles.characters = new[] { "EL", "ELG", "MG" }.Select(serial =>
        {
            var character = ScriptableObject.CreateInstance<Character>();
            character.serial = serial;
            character.image = Blank(serial);
            return character;
        }).ToArray();
        // Program prints the first non-empty Text under SubtitleContainer in child order. When
        // both hold text, Subtitle_EN wins over Subtitle.
        Add<Text>(subtitles.transform, "Subtitle_EN");
        Add<Text>(subtitles.transform, "Subtitle");
        Add<Image>(subtitles.transform, "SpeakerIcon_EN");
        Add<Image>(subtitles.transform, "SpeakerIcon");

        var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.repository = audio.gameObject;
        audio.fxMixerGroup = new AudioMixerGroup(new AudioMixer { name = "FX" });
        audio.musicMixerGroup = new AudioMixerGroup(new AudioMixer { name = "Music" });
        // Each clip is one second of mono sound: 44100 samples at 44100 Hz. A sound loops when it
        // is music or is listed in LoopingEffects, so FX_Car loops and FX_Bleep does not.
        Sound Sound(string name) => new Sound
        {
            name = name,
            clip = AudioClip.Create(name, 44100, 1, 44100, false),
            loop = name.StartsWith("Music_") || LoopingEffects.Contains(name),
        };
        // The order of Sounds is kept: its 31 names split into 22 FX_ sounds and 9 Music_ tracks.
        audio.fx = Sounds.Where(n => n.StartsWith("FX_")).Select(Sound).ToArray();
        audio.musics = Sounds.Where(n => n.StartsWith("Music_")).Select(Sound).ToArray();

        var saveGameIcon = Add<SaveGameIcon>(null, "SaveGameIcon");
        saveGameIcon.scale = new Vector3(1, 1, 1);
        // The icon starts at zero scale, so it is hidden, while its scale field holds (1, 1, 1).
        saveGameIcon.transform.localScale = Vector3.zero;
        Add(null, "DesolveScreen", typeof(DesolveScreen), typeof(Image));
        var popUp = Add(null, "ItemInfoPopUp", typeof(ItemInfoPopUp), typeof(Animator));
        popUp.GetComponent<ItemInfoPopUp>().image = Add<Image>(popUp.transform, "Image");
        // A root EventSystem, separate from the one on the Canvas.
        new GameObject("EventSystem", typeof(EventSystem));
        var puzzleHelp = new GameObject("PuzzleHelp", typeof(PuzzleHelp), typeof(PuzzleHelpAnimator), typeof(Animator), typeof(SpriteRenderer));
        // PuzzleHelp's animator field is the Animator on its own object, beside PuzzleHelpAnimator
        // and a SpriteRenderer.
        puzzleHelp.GetComponent<PuzzleHelp>().animator = puzzleHelp.GetComponent<Animator>();

        // Every object made so far hangs under some root, so marking each root keeps the whole
        // boot set, children included, through later loads. The camera and CheckIMEI are made
        // after this loop, so they stay scene objects and go with the next load.
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            UnityEngine.Object.DontDestroyOnLoad(root);
        }
        // The boot scene's own objects, which the next scene replaces.
        MainCamera();
        // CheckIMEI is created last, once every persistent object exists and has been marked.
        new GameObject("CheckIMEI", typeof(CheckIMEI));
    });

    /// <summary>The camera that each scene holds, with the post-processing profile that the settings read.</summary>
    public static void MainCamera()
    {
        // The MainCamera tag lets Camera.main find it. At z = -10 it has the z = 0 plane in front
        // of it.
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(PostProcessingBehaviour)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        // Each camera gets a new profile of its own, so colour-grading changes made in one scene
        // do not carry into the next camera.
        camera.GetComponent<PostProcessingBehaviour>().profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
    }

    /// <summary>
    /// Builds container, then Keypad, then ERR and OPEN (both inactive), an LED Text and Buttons.
    /// Buttons holds eleven buttons, Button (0) to Button (9) and Button DEL, each carrying the
    /// given button script.
    /// </summary>
    static Transform Keypad(Transform canvas, string name, Type containerScript, Type button)
    {
        var container = Add(canvas, name, containerScript).transform;
        var keypad = Add(container, "Keypad").transform;
        Add(keypad, "ERR").SetActive(false);
        Add(keypad, "OPEN").SetActive(false);
        Add<Text>(keypad, "LED");
        var buttons = Add(keypad, "Buttons").transform;
        foreach (var label in Enumerable.Range(0, 10).Select(i => $"Button ({i})").Append("Button DEL")) Add(buttons, label, button);
        return container;
    }

    /// <summary>The main menu, settings submenu and new-game dialog that a MenuEventHandler lays out.</summary>
    static GameObject Menus(Transform parent, string name, SetMenuItems items)
    {
        // Build uses this for the in-game menu and BuildScene for the main menu, so both get the
        // same names and paths.
        var menus = Add(parent, name).transform;
        Text Text(Transform p, string n) => Add<Text>(p, n);
        var en = Add(Add(menus, "MainMenu").transform, "MenuItems_EN").transform;
        // MenuItems_FA is made as a sibling of MenuItems_EN under MainMenu, reached through
        // en.parent. Each holds five Texts with the same names, which fill the _EN fields and the
        // unsuffixed fields.
        var fa = Add(en.parent, "MenuItems_FA").transform;
        (items.NewGame_EN, items.Resume_EN, items.Settings_EN, items.Credits_EN, items.Quit_EN) =
            (Text(en, "NewGame"), Text(en, "Resume"), Text(en, "Settings"), Text(en, "Credits"), Text(en, "Quit"));
        (items.NewGame, items.Resume, items.Settings, items.Credits, items.Quit) =
            (Text(fa, "NewGame"), Text(fa, "Resume"), Text(fa, "Settings"), Text(fa, "Credits"), Text(fa, "Quit"));

        var settings = Add<SettingsRealTimeUpdate>(menus, "SettingsSubMenu");
        // settingsSubMenu is the component's own object.
        settings.settingsSubMenu = settings.gameObject;
        var settingsEn = Add(settings.transform, "SubMenu_EN").transform;
        // The English sliders have plain names and the others end in _FA. The FX, Music,
        // Brightness, Save and Return texts exist only under SubMenu_FA and fill the unsuffixed
        // SetMenuItems fields.
        var settingsFa = Add(settings.transform, "SubMenu_FA").transform;
        (settings.sfx_en, settings.music_en, settings.brightness_en) =
            (Add<Slider>(settingsEn, "FXSlider"), Add<Slider>(settingsEn, "MusicSlider"), Add<Slider>(settingsEn, "BrightnessSlider"));
        (settings.sfx_fa, settings.music_fa, settings.brightness_fa) =
            (Add<Slider>(settingsFa, "FXSlider_FA"), Add<Slider>(settingsFa, "MusicSlider_FA"), Add<Slider>(settingsFa, "BrightnessSlider_FA"));
        (items.FX, items.Music, items.Brithness, items.Save, items.Return) =
            (Text(settingsFa, "FX"), Text(settingsFa, "Music"), Text(settingsFa, "Brightness"), Text(settingsFa, "Save"), Text(settingsFa, "Return"));

        // Text_EN and Text_FA carry only a RectTransform and no Text. The dialog starts inactive.
        var dialog = Add(menus, "NewGameDialog");
        Add(dialog.transform, "Text_EN");
        Add(dialog.transform, "Text_FA");
        dialog.SetActive(false);
        return menus.gameObject;
    }

    /// <summary>Builds the objects of the two scenes the boot reaches; other scenes load empty.</summary>
    public static void BuildScene(Scene scene, LoadSceneMode mode)
    {
        // Only these two scenes get a camera. Any other scene name builds nothing here.
        if (scene.name == "E1_SplashScreen" || scene.name == "E1_Menu") MainCamera();
        if (scene.name == "E1_SplashScreen")
        {
            // The splash gets one Image to draw into and two blank sprites, Splash_EN and
            // Splash_FA, to choose from.
            var splash = new GameObject("SplashScreen", typeof(SplashScreenHandler), typeof(SwitchToGameplay), typeof(CameraFade));
            var handler = splash.GetComponent<SplashScreenHandler>();
            handler.splashImage = Add<Image>(splash.transform, "SplashImage");
            handler.englishImage = Blank("Splash_EN");
            handler.persianImage = Blank("Splash_FA");
            splash.GetComponent<SwitchToGameplay>().loadingIcon = Add(splash.transform, "LoadingIcon", typeof(Animator));
        }
        else if (scene.name == "E1_Menu")
        {
            var menu = Add(null, "Menu", typeof(SetMenuItems), typeof(CameraFade));
            var container = Menus(menu.transform, "MenuContainer", menu.GetComponent<SetMenuItems>());
            menu.AddComponent<MenuEventHandler>().menuContainer = container;
            // These paths follow the names that Menus uses. Renaming MainMenu, MenuItems_EN,
            // MenuItems_FA or Resume there breaks these look-ups.
            menu.AddComponent<ShowMenus>().resumeButtons = new[]
            {
                container.transform.Find("MainMenu/MenuItems_EN/Resume").gameObject,
                container.transform.Find("MainMenu/MenuItems_FA/Resume").gameObject,
            };
        }
    }
}
