/*
 * Keeps the R2 room's persistent state. Start builds a RoomSetting named R2, copies its states
 * from GameController if one is saved and otherwise creates state 1 unchanged, then calls Apply,
 * refreshes the global UI and saves. Apply copies global state 8 into local state 1 and enables or
 * disables the disposal room door to match. The door script's DisposalRoomOpened event also marks
 * the state and saves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class E1_R2_RoomSetting : MonoBehaviour
{
    #region Variables
    public RoomSetting Setting { get; set; }
    public string RoomName { get; set; }

    public GameObject disposalRoomDoor;

    DoorInteraction disposalRoomDoorInteraction;
    E1_R2_DisposalRoomDoor disposalDoorScript;

    #endregion

    #region Functions

    #region Events
    private void Start()
    {
        GameGlobalProperties.PuzzleHelper.Invisible();

        RoomName = "R2";
        Setting = new RoomSetting();
        Setting.RoomName = RoomName;

        #region init UI
        disposalRoomDoorInteraction = disposalRoomDoor.GetComponent<DoorInteraction>();
        disposalDoorScript = disposalRoomDoor.GetComponent<E1_R2_DisposalRoomDoor>();
        // The subscription is removed in OnDestroy, where any exception is swallowed.
        disposalDoorScript.DisposalRoomOpened += DisposalDoorScript_DisposalRoomOpened;
        #endregion

        var roomSetting = GlobalProperties.GameController.FindRoomSetting(RoomName);

        if (roomSetting != null)
        {
            Setting = new RoomSetting();
            Setting.RoomName = RoomName;
            // Builds a new RoomSetting holding the saved states rather than reusing the saved
            // setting object.
            Setting.States.AddRange(roomSetting.States);
        }
        else
        {
            RoomState state1 = new RoomState()
            {
                Id = 1,
                IsChanged = false
            };

            Setting = new RoomSetting();
            Setting.RoomName = RoomName;
            Setting.States.Add(state1);
        }

        // Apply uses disposalRoomDoorInteraction, so the lookups above must run first; the result
        // is saved at once.
        Apply();
        GlobalProperties.GameController.SetGlobalUI();
        Save();
    }

    private void OnDestroy()
    {
        try
        {
            disposalDoorScript.DisposalRoomOpened -= DisposalDoorScript_DisposalRoomOpened;
        }
        catch { }
    }

    private void DisposalDoorScript_DisposalRoomOpened()
    {
        // Marks the first state, which Start creates with Id 1 for a fresh room, and saves
        // immediately.
        Setting.States[0].IsChanged = true;
        Save();
    }

    public void Apply()
    {
        // Global state 8 overrides local state 1, so the door is enabled even when only the global
        // flag was recorded. First throws if state 8 is missing.
        if (GlobalProperties.GameController.FindRoomSetting("*").States.Where(c => c.Id == 8).First().IsChanged)
        {
            RoomState state1 = Setting.States.Where(c => c.Id == 1).First();
            state1.IsChanged = true;
            Save();
        }

        foreach (var state in Setting.States)
        {
            switch (state.Id)
            {
                case 1:
                    // State 1 maps directly onto whether the door interaction is enabled; other
                    // Ids are ignored.
                    if (state.IsChanged)
                    {
                        disposalRoomDoorInteraction.IsEnabled = true;
                    }
                    else
                    {
                        disposalRoomDoorInteraction.IsEnabled = false;
                    }
                    break;
            }
        }
    }

    public void Save()
    {
        GlobalProperties.GameController.SaveRoomSetting(Setting);
    }

    #endregion

    #endregion
}
