/*
 * Holds per-room state, reads and writes the save file, loads room scenes and runs a timed
 * subtitle queue. Rooms store their state through SaveRoomSetting. SaveGame writes that list to a
 * binary file together with the agent's position, nodes and inventory serials. LoadGame reads it
 * back and calls LoadRoom, which puts entry data into GlobalProperties for the next scene to read.
 * Subtitles are polled: ShowSubTitle sets a flag, LateUpdate starts the SetSubtitle coroutine, and
 * each run advances the index and sets the flag again until the array runs out and
 * OnAllSubtitlesEnded fires.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

/// <summary>
/// Game controller
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Public input lock; the room positioning script clears it at the start of each room.
    /// </summary>
    public bool isInputLocked;
    public GameObject[] LockExceptions;
    public Transform tapEffectObject;
    /// <summary>
    /// Assigned in Awake only when tapEffectObject is set, which is why the click handler checks
    /// tapEffectObject before using it.
    /// </summary>
    TapEffect tapEffectScript;
    InventoryManager inventory;
    EventSystem eventSystem;
    ClickDetector clickDetector;
    /// <summary>
    /// Backing list for RoomSettings; LoadGame replaces it wholesale with the deserialized list
    /// instead of merging.
    /// </summary>
    private List<RoomSetting> _roomSettings;
    public string Language = "EN";

    [Space]
    public int firstRoomNumber;

    [Space]
    [Header("Save Game")]
    public string folder = "/storage/emulated/0/VeldeRex/MinusSide/E1/SaveGame";
    public string saveFileName = "MinusSide_E1_SaveGame_AutoSave000";

    /// <summary>
    /// These defaults are overwritten in Awake by the PlayerPrefs values.
    /// </summary>
    private float settings_FX = 1.0f;
    private float settings_Music = 1.0f;
    private float settings_Brightness = 0.5f;

    public Vector2 destinationToGo { get; set; }

    /// <summary>
    /// Clears in-memory room states and resets global and keypad state; the file on disk is left as
    /// it is.
    /// </summary>
    internal void ResetGameSettings()
    {
        RoomSettings.Clear();
        GetComponent<Persistent>().ResetGlobalSettings();
        KeypadButton.ResetKeyPad();
        SafeKeypadButton.ResetKeyPad();
    }

    internal SaveGame SaveGameObject { get; set; }
    public System.Collections.Generic.List<RoomSetting> RoomSettings
    {
        // Created lazily so callers never receive null, even before any room has saved state.
        get { if (_roomSettings == null) _roomSettings = new System.Collections.Generic.List<RoomSetting>(); return _roomSettings; }
        private set { _roomSettings = value; }
    }

    /// <summary>
    /// This delegate call once all subtitles are ended
    /// </summary>
    public event OnAllSubtitlesEndedHandler OnAllSubtitlesEnded;

    /// <summary>
    /// Call when all subtitles are ended
    /// </summary>
    protected virtual void AllSubtitlesEnded()
    {
        if (OnAllSubtitlesEnded != null)
        {
            OnAllSubtitlesEnded();
        }
    }

    public delegate void OnAllSubtitlesEndedHandler();

    /// <summary>
    /// Keeps one entry per RoomName: the old entry is removed and a new one is added. The States
    /// list is copied into a fresh list, so later adds to the caller's list don't change the stored
    /// one, but the RoomState objects themselves are shared.
    /// </summary>
    public void SaveRoomSetting(RoomSetting setting)
    {
        var current = RoomSettings.Where(c => c.RoomName == setting.RoomName).FirstOrDefault();
        if (current != null)
        {
            RoomSettings.Remove(current);
        }

        var newSetting = new RoomSetting { RoomName = setting.RoomName };
        newSetting.States.AddRange(setting.States);

        RoomSettings.Add(newSetting);
    }

    public RoomSetting FindRoomSetting(string roomName)
    {
        // Returns null when no room with that name has saved state yet.
        return RoomSettings.Where(c => c.RoomName == roomName).FirstOrDefault();
    }

    public void SaveGame()
    {
        // A blank file name makes this a silent no-op; any other exception is logged and the save
        // icon is hidden.
        try
        {
            if (saveFileName.Trim() == string.Empty) return;

            GlobalProperties.SaveGameIcon.Show();

            // Origin and destination nodes are stored by GameObject name because RoomAgentPosition
            // finds them again with GameObject.Find after the scene loads.
            var newSave = new SaveGame
            {
                AgentPostionX = GlobalProperties.Agent.transform.position.x,
                AgentPostionY = GlobalProperties.Agent.transform.position.y,
                AgentDirection = GlobalProperties.Agent.direction,
                AgentOriginNode = GlobalProperties.Agent.originNode.gameObject.name,
                AgentDestinationNode = GlobalProperties.Agent.destinationNode.gameObject.name,

                Name = saveFileName,
                DateTime = System.DateTime.Now,
                RoomNumber = GlobalProperties.CurrentRoomNumber,
                RoomSettings = RoomSettings,
                IsGameFinished = isGameFinished
            };

            // Only item serials are written; LoadGame rebuilds each item through
            // Inventory.AddItem.
            newSave.InventoryItemSerials = new List<string>();
            foreach (var item in GlobalProperties.Inventory.items)
            {
                newSave.InventoryItemSerials.Add(item.serial);
            }

            IFormatter formatter = new BinaryFormatter();

            string filePath = folder + "/" + saveFileName + ".sg";

            // Ensure the directory exists.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // FileMode.Create overwrites an existing file of the same name, so each save replaces
            // the previous one.
            using (Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                formatter.Serialize(stream, newSave);
                stream.Close();
            }
        }
        catch (Exception e)
        {
            Debug.Log("SaveGame failed: " + e.Message);
            if (GlobalProperties.SaveGameIcon != null) GlobalProperties.SaveGameIcon.Hide();
        }

    }

    /// <summary>
    /// Load game
    /// </summary>
    public bool LoadGame()
    {
        try
        {
            // The item in the using slot is removed before the name check, so this happens even
            // when the load then returns false.
            GlobalProperties.UsingSlot.RemoveItem();

            if (saveFileName.Trim() == string.Empty) return false;

            // SaveGameBinder decides which types the formatter resolves while reading the file.
            IFormatter formatter = new BinaryFormatter { Binder = new SaveGameBinder() };
            string filePath = folder + "/" + saveFileName + ".sg";

            using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // The "as" cast gives null for any other root type; the following obj access then
                // throws, and the catch returns false.
                var obj = formatter.Deserialize(stream) as SaveGame;

                RoomSettings = obj.RoomSettings;
                SaveGameObject = obj;

                // Cleared first so loading twice does not leave duplicate items.
                GlobalProperties.Inventory.items.Clear();
                foreach (string item in obj.InventoryItemSerials)
                {
                    GlobalProperties.Inventory.AddItem(item);
                }

                isGameFinished = obj.IsGameFinished;

                // A finished save goes straight to the ending scene and skips the position restore
                // and LoadRoom.
                if (isGameFinished)
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("E1_Ending");
                    return true;
                }

                // The entry values must be set before LoadRoom so that RoomAgentPosition in the
                // new scene can place the agent.
                GlobalProperties.EntryRoomPosition = new Vector3(obj.AgentPostionX, obj.AgentPostionY, 0);
                GlobalProperties.EntryOriginNode = obj.AgentOriginNode;
                GlobalProperties.EntryDestinationNode = obj.AgentDestinationNode;

                stream.Close();
                // The episode is fixed at 1 here; the saved position is passed again, and LoadRoom
                // stores it into EntryRoomPosition too.
                GlobalProperties.GameController.LoadRoom(1, obj.RoomNumber, new Vector2(obj.AgentPostionX, obj.AgentPostionY), obj.AgentDirection);

                return true;
            }
        }
        catch (Exception)
        {
            return false;
        }


    }

    /// <summary>
    /// Shows the inventory UI only if room R1 has saved state, and sets AllowPickup from R1's
    /// backpack-pickup state flag.
    /// </summary>
    public void SetGlobalUI()
    {
        var s = RoomSettings.Where(c => c.RoomName == "R1").FirstOrDefault();
        if (s != null)
        {
            var pickState = s.States.Where(c => c.Id == (int)Room1Setting.State.E1_R1_BackPack_IsPickup).FirstOrDefault();
            GlobalProperties.AllowPickup = pickState.IsChanged;
            GlobalProperties.InventoryButton.Show();
            GlobalProperties.UsingSlot.Show();
        }
    }

    private void Awake()
    {
        // Subscribed here and removed in OnDestroy.
        clickDetector = GetComponent<ClickDetector>();
        clickDetector.BeforeScreenClicked += ClickDetector_BeforeScreenClicked;
        clickDetector.GameObjectClicked += ClickDetector_GameObjectClicked;

        var obj = GameObject.Find("EventSystem");
        if (obj != null)
        {
            eventSystem = obj.GetComponent<EventSystem>();
        }
        // Assumes a GameObject named Inventory exists, unlike the EventSystem lookup above, which
        // tolerates its absence.
        inventory = GameObject.Find("Inventory").GetComponent<InventoryManager>();

        if (tapEffectObject != null)
        {
            tapEffectScript = tapEffectObject.GetComponent<TapEffect>();
        }

        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Defaults are written only when a key is missing, so values the player has chosen survive
        // restarts: 60 for both audio levels and 0.5 for brightness.
        if (!PlayerPrefs.HasKey("settings_SFX"))
            PlayerPrefs.SetFloat("settings_SFX", 60);

        if (!PlayerPrefs.HasKey("settings_Music"))
            PlayerPrefs.SetFloat("settings_Music", 60);

        if (!PlayerPrefs.HasKey("settings_Brightness"))
            PlayerPrefs.SetFloat("settings_Brightness", 0.5f);

        settings_FX = PlayerPrefs.GetFloat("settings_SFX");
        settings_Music = PlayerPrefs.GetFloat("settings_Music");
        settings_Brightness = PlayerPrefs.GetFloat("settings_Brightness");

    }

    /// <summary>
    /// initial state of game setting
    /// </summary>
    public void GameInitialization()
    {
        // Captures the current scales before hiding, so that Show can restore them later.
        GlobalProperties.InventoryButton.SetScale(GlobalProperties.InventoryButton.background.transform.localScale, GlobalProperties.InventoryButton.transform.localScale);
        GlobalProperties.UsingSlot.SetScale(GlobalProperties.UsingSlot.transform.localScale);

        GlobalProperties.InventoryButton.Hide();
        GlobalProperties.UsingSlot.Hide();

        GameGlobalProperties.HidePuzzleButton();

        //apply stored settings to the settings menu sliders
        var settingsMenu = transform.Find("Canvas").Find("MenuManager").Find("Menus").Find("SettingsSubMenu");
        var fxValue = PlayerPrefs.GetFloat("settings_SFX");
        var musicValue = PlayerPrefs.GetFloat("settings_Music");
        var brightnessValue = PlayerPrefs.GetFloat("settings_Brightness");

        // The English and Persian slider sets get the same values, so switching language shows the
        // same settings.
        settingsMenu.Find("SubMenu_EN").Find("FXSlider").GetComponent<Slider>().value = fxValue;
        settingsMenu.Find("SubMenu_EN").Find("MusicSlider").GetComponent<Slider>().value = musicValue;
        settingsMenu.Find("SubMenu_EN").Find("BrightnessSlider").GetComponent<Slider>().value = brightnessValue;

        settingsMenu.Find("SubMenu_FA").Find("FXSlider_FA").GetComponent<Slider>().value = fxValue;
        settingsMenu.Find("SubMenu_FA").Find("MusicSlider_FA").GetComponent<Slider>().value = musicValue;
        settingsMenu.Find("SubMenu_FA").Find("BrightnessSlider_FA").GetComponent<Slider>().value = brightnessValue;
    }

    private void ClickDetector_GameObjectClicked(List<ClickData> clickData, Vector2 worldClickPosition)
    {
        // The tap effect plays only when the inventory window is closed, the keypad is absent or
        // scaled to zero, and at least one clicked object is tagged Interactable.
        if (tapEffectObject != null && !GlobalProperties.Inventory.IsWindowOpen())
        {
            if (GameObject.Find("KeypadContainer") == null || GameObject.Find("KeypadContainer").transform.localScale == Vector3.zero)
            {
                if (clickData.Where(c => c.itemObject.CompareTag("Interactable")).Count() > 0)
                    tapEffectScript.Play(worldClickPosition, TapEffect.EffectType.Normal);
            }
        }
    }

    private void ClickDetector_BeforeScreenClicked(Vector2 clickPosition)
    {
    }

    private void ClickDetector_BeforeScreenClickedWithoutLockPermission(Vector3 worldPosition)
    {

    }

    private void OnDestroy()
    {
        // The try/catch absorbs failures when clickDetector is missing during teardown.
        try
        {
            clickDetector.BeforeScreenClicked -= ClickDetector_BeforeScreenClicked;
            clickDetector.GameObjectClicked -= ClickDetector_GameObjectClicked;
        }
        catch { }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The subtitle container is found and hidden before any dialog can run; SetSubtitle and
        // HideSubTitle depend on this reference.
        subtitleContainer = GameObject.Find("SubtitleContainer");
        subtitleContainer.GetComponentInChildren<Text>().text = string.Empty;
        subtitleContainer.SetActive(false);

        // Unity applies LoadScene on the next frame, so GameInitialization below still runs in the
        // current scene.
        SceneManager.LoadScene("E1_SplashScreen");

        GameInitialization();
    }


    /// <summary>
    /// Builds the scene name from episode and room: episode 1, room 3 gives "E1_R3", and room 0
    /// gives "E1_SplashScreen".
    /// </summary>
    internal void LoadRoom(int episode, int roomNumber, Vector2? position = null, GlobalProperties.Direction? direction = null)
    {
        GlobalProperties.CurrentRoomNumber = roomNumber;

        string scenePattern = "E{0}_R{1}";

        if (roomNumber == 0)
        {
            scenePattern = "E{0}_SplashScreen";
        }

        string sceneName = string.Format(scenePattern, episode.ToString(), roomNumber.ToString());
        SceneManager.LoadScene(sceneName);

        // Entry values are set after LoadScene but still take effect, because the new scene starts
        // on a later frame. Null arguments keep whatever a caller such as UseDoor already stored.
        if (position != null)
        {
            GlobalProperties.EntryRoomPosition = new Vector2(position.Value.x, position.Value.y);
        }

        if (direction != null)
        {
            GlobalProperties.EntryDirection = direction.Value;
        }

        var settingsButton = GlobalProperties.GameController.transform.Find("Canvas").transform.Find("SettingsButtonContainer").gameObject;
        // Resets the settings button to 0.7 scale on every room change.
        settingsButton.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

    }




    #region SUBTITLE SYSTEM

    /// <summary>
    /// One subtitle line: Time is the seconds it stays visible, FaText or EnText is picked by
    /// Language, and characterSerial selects the speaker sprite.
    /// </summary>
    public class Dialog
    {
        public int Index { get; set; }
        public string FaText { get; set; }
        public string EnText { get; set; }
        public float Time { get; set; }

        public string characterSerial;
    }
    /// <summary>
    /// Static: when false, HideSubTitle returns without doing anything.
    /// </summary>
    public static bool canBeSkipped = true;
    public bool IsDialogBoxOpen
    {
        get
        {
            return subtitleContainer.activeSelf;
        }
    }
    private GameObject subtitleContainer;
    private Vector3 subtitleContainerScale;

    internal bool isGameFinished;

    bool currentSubtitleKilled = false;
    Coroutine currentCoroutine;
    bool showSubtitle = false;
    /// <summary>
    /// Index of the dialog to show next; -1 means stopped.
    /// </summary>
    int currentSubTitleindex = -1;
    internal Dialog[] dialogs;
    /// <summary>
    /// Shows one dialog per run, then advances the index and raises showSubtitle so that LateUpdate
    /// starts the next run. With two dialogs, the runs show index 0 and then 1, and the third run
    /// sees index 2 and fires AllSubtitlesEnded.
    /// </summary>
    System.Collections.IEnumerator SetSubtitle()
    {
        if (currentSubTitleindex < 0)
        {
            if (currentCoroutine != null) StopCoroutine(currentCoroutine);
            showSubtitle = false;
            yield break;
        }

        if (dialogs != null && currentSubTitleindex >= dialogs.Length)
        {
            if (currentCoroutine != null) StopCoroutine(currentCoroutine);
            showSubtitle = false;
            AllSubtitlesEnded();
            yield break;
        }


        subtitleContainer.SetActive(true);
        var enSub = subtitleContainer.transform.Find("Subtitle_EN");
        var faSub = subtitleContainer.transform.Find("Subtitle");
        var enIcon = subtitleContainer.transform.Find("SpeakerIcon_EN");
        var faIcon = subtitleContainer.transform.Find("SpeakerIcon");
        // If Language is neither "EN" nor "FA", no text is written.
        if (Language == "EN")
        {
            faSub.gameObject.SetActive(false);
            faIcon.gameObject.SetActive(false);
            enSub.GetComponentInChildren<Text>().text = dialogs[currentSubTitleindex].EnText;
        }
        else if (Language == "FA")
        {
            enIcon.gameObject.SetActive(false);
            enSub.gameObject.SetActive(false);
            faSub.GetComponentInChildren<Text>().text = dialogs[currentSubTitleindex].FaText;
        }

        // The speaker icon is set only when the dialog names a character; the sprite comes from
        // CharacterRepository.
        if (!string.IsNullOrEmpty(dialogs[currentSubTitleindex].characterSerial))
        {
            var subInstance = GlobalProperties.SubtitleContainer;
            if (subInstance != null)
            {
                var icon = subInstance.transform.Find("SpeakerIcon").GetComponent<UnityEngine.UI.Image>();
                if (icon != null)
                {
                    if (Language == "FA")
                    {
                        subInstance.transform.Find("SpeakerIcon").GetComponent<UnityEngine.UI.Image>().sprite = GlobalProperties.CharacterRepository.GetCharacterSprite(dialogs[currentSubTitleindex].characterSerial);
                    }
                    else
                    {
                        subInstance.transform.Find("SpeakerIcon_EN").GetComponent<UnityEngine.UI.Image>().sprite = GlobalProperties.CharacterRepository.GetCharacterSprite(dialogs[currentSubTitleindex].characterSerial);
                    }
                }
            }
        }

        // Holds the text for the dialog's Time in seconds; stopping the coroutine here (skip or
        // hide) leaves the index unadvanced.
        yield return new WaitForSeconds(dialogs[currentSubTitleindex].Time);
        subtitleContainer.GetComponentInChildren<Text>().text = string.Empty;
        subtitleContainer.SetActive(false);

        currentSubTitleindex++;
        showSubtitle = true;
    }
    bool subtitleSkipped = false;
    /// <summary>
    /// Only sets a flag; LateUpdate stops the coroutine and moves to the next dialog.
    /// </summary>
    public void SkipCurrentSubtitle()
    {
        subtitleSkipped = true;
    }
    /// <summary>
    /// Show subtile method
    /// </summary>
    public void ShowSubTitle(bool canSkip = true, params Dialog[] subs)
    {
        // Set before HideSubTitle, so a non-skippable call also skips the hide of whatever is
        // showing.
        GameController.canBeSkipped = canSkip;

        HideSubTitle();

        // Restarts at the first dialog; LateUpdate picks up the showSubtitle flag.
        currentSubTitleindex = 0;
        if (!currentSubtitleKilled)
        {
            dialogs = subs;
            showSubtitle = true;
        }
    }

    /// <summary>
    /// Hide sbutitle method
    /// </summary>
    public void HideSubTitle()
    {
        // Non-skippable dialogs cannot be hidden until a later call sets canBeSkipped back to
        // true.
        if (!GameController.canBeSkipped) return;

        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        subtitleContainer.GetComponentInChildren<Text>(true).text = string.Empty;
        subtitleContainer.SetActive(false);
    }

    /// <summary>
    /// Stop all subtitles to show next
    /// </summary>
    public void StopAllSubtitles()
    {
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        // Setting the index to -1 makes any pending run exit without firing OnAllSubtitlesEnded.
        currentSubTitleindex = -1;
        subtitleContainer.GetComponentInChildren<Text>().text = string.Empty;
        subtitleContainer.SetActive(false);
    }

    /// <summary>
    /// Late update
    /// </summary>
    private void LateUpdate()
    {
        // The coroutine is started here rather than in ShowSubTitle, so a restart at most once per
        // frame replaces the running one.
        if (showSubtitle)
        {
            if (currentCoroutine != null) StopCoroutine(currentCoroutine);
            currentCoroutine = StartCoroutine(SetSubtitle());
            showSubtitle = false;
        }
        // This runs after the block above has already been checked, so the next dialog starts on
        // the following frame.
        if (subtitleSkipped)
        {
            StopCoroutine(currentCoroutine);
            subtitleSkipped = false;
            currentSubTitleindex++;
            subtitleContainer.GetComponentInChildren<Text>().text = string.Empty;
            subtitleContainer.SetActive(false);
            showSubtitle = true;
        }
    }
    #endregion

    /// <summary>
    /// From each door, call this functio to use door to switch to another room
    /// </summary>
    /// <param name="roomNumber">room number</param>
    /// <param name="entryPostion">agent position</param>
    /// <param name="entryOriginNode">agent origin door</param>
    /// <param name="entryDestinationNode">agent destination door</param>
    /// <param name="entryDirection">agent look direction</param>
    /// <param name="entryPathName">entry path name</param>
    public void UseDoor(int roomNumber, Vector3 entryPostion, string entryOriginNode, string entryDestinationNode, GlobalProperties.Direction entryDirection, string entryPathName)
    {
        //agent position
        GlobalProperties.EntryRoomPosition = entryPostion;

        //origin and destination nodes
        GlobalProperties.EntryOriginNode = entryOriginNode;
        // Node names are looked up with GameObject.Find in the new room by RoomAgentPosition.
        GlobalProperties.EntryDestinationNode = entryDestinationNode;

        //agent look direction
        GlobalProperties.EntryDirection = entryDirection;

        // Matched against NavPath object names in the new room to choose the agent's path.
        GlobalProperties.EntryPathName = entryPathName;

        // Called without position or direction, so the entry values set above are not overwritten.
        LoadRoom(1, roomNumber);
    }

    /// <summary>
    /// Start cut scene and hide unused items
    /// </summary>
    public void StartCutScene()
    {
        // Hides the inventory UI, the timer and the puzzle button during a cut scene.
        GlobalProperties.InventoryButton.Hide();
        GlobalProperties.UsingSlot.Hide();

        //hide timer
        GlobalProperties.GameController.gameObject.GetComponentInChildren<GlobalAcidMachineTimer>().visible = false;

        //hide puzzle button if exists
        GameGlobalProperties.HidePuzzleButton();

    }

    /// <summary>
    /// End cut scene and show items
    /// </summary>
    public void EndCutScene()
    {
        // Shows the inventory button, the using slot and the puzzle button again.
        GlobalProperties.InventoryButton.Show();
        GlobalProperties.UsingSlot.Show();

        //show puzzle button if exists
        GameGlobalProperties.ShowPuzzleButton();

    }

}
