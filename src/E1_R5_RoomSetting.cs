/*
 * Saves and restores room R5's progress as six RoomState flags with Ids 1 to 6. Start loads the
 * stored flags or creates them all false, subscribes to the puzzle and gate events, and calls
 * Apply to put the scene into the saved state. Each event handler then sets its flag and saves at
 * once. Start also marks the cut scene flag in the shared "*" setting, first saving the whole game
 * if that flag was unset.
 */
using System.Linq;
using UnityEngine;

public class E1_R5_RoomSetting : MonoBehaviour, IRoomSetting
{
    /// <summary>
    /// Backing field for _isTrapDoorUsed; Apply writes the trap door flag into Setting only, not
    /// here.
    /// </summary>
    public bool isTrapDoorUsed;

    public E1_R5_FuseBoxPuzzle puzzle;
    public GameObject fuseBoxFrame;

    public GameObject trapDoor;

    public UseItem corpseUseItem;

    public E1_R5_Gate gate;
    public GameObject gateBlock;

    public E1_R5_AcidTube acidTube;

    /// <summary>
    /// Assigning a different value copies it to flag Id 1 and saves. First throws if Id 1 is
    /// missing, so Setting must already hold its states.
    /// </summary>
    public bool _isTrapDoorUsed
    {
        get
        {
            return isTrapDoorUsed;
        }
        set
        {
            if (value != isTrapDoorUsed)
            {
                isTrapDoorUsed = value;
                Setting.States.Where(c => c.Id == 1).First().IsChanged = value;

                Save();
            }
        }
    }

    public string RoomName { get; set; }
    public RoomSetting Setting { get; set; }

    void Start()
    {
        GameGlobalProperties.PuzzleHelper.Invisible();

        RoomName = "R5";
        Setting = new RoomSetting();
        Setting.RoomName = RoomName;




        puzzle.WireCut += Puzzle_WireCut;
        puzzle.FuseBoxDoorOpen += Puzzle_FuseBoxDoorOpen;
        puzzle.Success += Puzzle_Success;

        gate.GateOpen += Gate_GateOpen;




        // A stored setting's states replace the fresh empty list; otherwise all six flags start
        // false.
        RoomSetting setting = GlobalProperties.GameController.FindRoomSetting(RoomName);

        if (setting != null)
        {
            Setting.States.Clear();
            Setting.States.AddRange(setting.States);
        }
        else
        {
            RoomState state_1 = new RoomState { Id = 1, IsChanged = false };
            RoomState state_2 = new RoomState { Id = 2, IsChanged = false };
            RoomState state_3 = new RoomState { Id = 3, IsChanged = false };
            RoomState state_4 = new RoomState { Id = 4, IsChanged = false };
            RoomState state_5 = new RoomState { Id = 5, IsChanged = false };
            RoomState state_6 = new RoomState { Id = 6, IsChanged = false };

            Setting.States.Add(state_1);
            Setting.States.Add(state_2);
            Setting.States.Add(state_3);
            Setting.States.Add(state_4);
            Setting.States.Add(state_5);
            Setting.States.Add(state_6);
        }




        // Runs only after the states exist, because Apply looks them up with First.
        Apply();


        var current = GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*").First();

        // The game is saved here only while the master cut scene flag is unset, and any exception
        // from that save is swallowed. The flag is then set and the master setting saved, so later
        // runs of Start skip this save.
        if (!current.States.Where(c => c.Id == (int)MasterRoomSetting.State.E1_IsPlay03_CutSceneFinished).First().IsChanged)
        {
            try
            {
                if (!GlobalProperties.GameController.FindRoomSetting("*").States.Where(c => c.Id == (int)MasterRoomSetting.State.E1_IsPlay03_CutSceneFinished).First().IsChanged)
                {
                    GlobalProperties.GameController.SaveGame();
                }
            }
            catch
            {

            }
        }

        current.States.Where(c => c.Id == (int)MasterRoomSetting.State.E1_IsPlay03_CutSceneFinished).First().IsChanged = true;
        GlobalProperties.GameController.SaveRoomSetting(current);

        GlobalProperties.GameController.SetGlobalUI();


        GlobalProperties.GameController.FindRoomSetting("*").States.Where(c => c.Id == 8).First().IsChanged = true;


        Save();
    }

    /// <summary>
    /// The gate raises this only when its opening motion finishes, not on the SetState snap in
    /// Apply, so the save and the five-second subtitle happen on a live opening.
    /// </summary>
    private void Gate_GateOpen(E1_R5_Gate gate)
    {
        Setting.States.Where(c => c.Id == 6).First().IsChanged = true;

        Save();

        gateBlock.transform.localScale = Vector3.zero;

        GameController.Dialog dial = new GameController.Dialog()
        {
            characterSerial = "ELG",
            EnText = "Hurry! We should see if this body is yours or not!",
            FaText = ArabicFixerTool.FixLine("بجنب! بايد ببينيم اين جسد مال توئه يا نه!"),

            Index = 0,
            Time = 5f
        };

        GlobalProperties.GameController.ShowSubTitle(true, new GameController.Dialog[] { dial });
    }

    private void Puzzle_Success()
    {
        Setting.States.Where(c => c.Id == 5).First().IsChanged = true;

        Save();
    }

    private void Puzzle_FuseBoxDoorOpen()
    {
        Setting.States.Where(c => c.Id == 2).First().IsChanged = true;

        Save();
    }

    /// <summary>
    /// Flag Ids and wire indices cross: wire 4 maps to Id 3 and wire 0 to Id 4, the same mapping
    /// Apply uses.
    /// </summary>
    private void Puzzle_WireCut(GameObject wire, int index)
    {
        if (index == 4)
        {
            Setting.States.Where(c => c.Id == 3).First().IsChanged = true;

            Save();
        }
        else if (index == 0)
        {
            Setting.States.Where(c => c.Id == 4).First().IsChanged = true;

            Save();
        }
    }

    /// <summary>
    /// Removes the handlers; any exception during removal is swallowed.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            puzzle.WireCut -= Puzzle_WireCut;
            puzzle.FuseBoxDoorOpen -= Puzzle_FuseBoxDoorOpen;
            puzzle.Success -= Puzzle_Success;

            gate.GateOpen -= Gate_GateOpen;
        }
        catch
        {

        }
    }

    /// <summary>
    /// First copies master flag 6 into local flag 1 and saves, so the trap door follows the shared
    /// setting rather than this room's stored value. Each local flag then drives its objects in
    /// list order.
    /// </summary>
    public void Apply()
    {
        var room = GlobalProperties.GameController.FindRoomSetting("*");

        var enabled = room.States.Where(c => c.Id == 6).First().IsChanged;

        Setting.States.Where(c => c.Id == 1).First().IsChanged = enabled;

        Save();

        foreach (var state in Setting.States)
        {
            if (state.Id == 1)
            {
                if (state.IsChanged)
                {
                    trapDoor.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    trapDoor.transform.localScale = Vector3.zero;
                }
            }



            else if (state.Id == 2)
            {
                // Restores an opened box with OpenDoor and the frame zoom, without the sound or
                // event that ScrewAScrew's finish has.
                if (state.IsChanged)
                {
                    puzzle.OpenDoor();

                    fuseBoxFrame.GetComponent<Animator>().SetTrigger("Zoom");
                }
                else
                {
                    puzzle.CloseDoor();
                }
            }



            else if (state.Id == 3)
            {
                if (state.IsChanged)
                {
                    puzzle.SetWire(4, true);
                }
                else
                {
                    puzzle.SetWire(4, false);
                }
            }



            else if (state.Id == 4)
            {
                if (state.IsChanged)
                {
                    puzzle.SetWire(0, true);
                }
                else
                {
                    puzzle.SetWire(0, false);
                }
            }





            else if (state.Id == 5)
            {
                // Id 5 is the puzzle's success flag, and it alone decides whether the corpse item
                // is usable after loading.
                if (state.IsChanged)
                {
                    corpseUseItem.IsEnabled = true;
                }
                else
                {
                    corpseUseItem.IsEnabled = false;
                }
            }

            //Gate
            else if (state.Id == 6)
            {
                // SetState snaps the gate and raises no GateOpen, so the handler's save and
                // subtitle are not repeated.
                if (state.IsChanged)
                {
                    gate.SetState(E1_R5_Gate.State.Open);
                    gateBlock.transform.localScale = Vector3.zero;
                }
                else
                {
                    gate.SetState(E1_R5_Gate.State.Closed);
                    gateBlock.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }






    }

    /// <summary>
    /// Writes the whole local Setting through the GameController; every handler calls it right
    /// after changing a flag.
    /// </summary>
    public void Save()
    {
        GlobalProperties.GameController.SaveRoomSetting(this.Setting);
    }
}
