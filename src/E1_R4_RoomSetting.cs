/*
 * Restores and stores room R4's state, which is whether the gas can has been picked up (state 2).
 * Start builds the Setting from saved data, or creates a fresh unchanged state 2, then calls Apply
 * to set up the scene and saves. Apply also reads state 2 of the global "*" setting to show or
 * hide the lights and smoke and to start the generator sound. Picking up the gas can sets local
 * state 2 and saves at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class E1_R4_RoomSetting : MonoBehaviour, IRoomSetting
{
    public Item gasCan;
    public GameObject lights;
    public ParticleSystem smoke;
    Pickup gasCan_Pickup;
    public GameObject soundPlayerObject;

    public string RoomName { get; set; }
    public RoomSetting Setting { get; set; }

    // Use this for initialization
    void Start()
    {
        GameGlobalProperties.PuzzleHelper.Invisible();

        RoomName = "R4";
        Setting = new RoomSetting();
        Setting.RoomName = RoomName;
        //first init and run time
        if (gasCan!=null)
        {
            gasCan_Pickup =  gasCan.GetComponent<Pickup>();
            // Picking up the can marks state 2; OnDestroy removes this handler.
            gasCan_Pickup.OnPickedUp += GasCan_Pickup_IsDone;
        }

        //load from savedata
        RoomSetting r = GlobalProperties.GameController.FindRoomSetting(RoomName);
        if (r != null)
        {
            Setting = new RoomSetting();
            Setting.RoomName = RoomName;
            // The list is new, but it holds the saved RoomState objects themselves, so later
            // IsChanged edits also change those objects.
            Setting.States.AddRange(r.States);
        }
        else
        {

            //state2 item picked
            RoomState state2 = new RoomState { Id = 2, IsChanged = false };

            Setting = new RoomSetting();
            Setting.RoomName = RoomName;
            Setting.States.Add(state2);         
        }

        // Apply iterates Setting.States, so it must run after Setting has been filled from save
        // data or defaults.
        Apply();


        GlobalProperties.GameController.SetGlobalUI();
        // Saving right away means a room entered for the first time has its default state
        // recorded.
        Save();
    }

    private void OnDestroy()
    {
        // gasCan_Pickup stays null when gasCan was unset in Start; the catch ignores the resulting
        // exception.
        try
        {
            gasCan_Pickup.OnPickedUp -= GasCan_Pickup_IsDone;
        }
        catch
        {

        }
    }

    private void GasCan_Pickup_IsDone()
    {
        if (Setting != null && Setting.States != null && Setting.States.Count > 0)
        {
            // First throws if no state has Id 2; the guard above only checks that the list is not
            // empty.
            Setting.States.Where(c => c.Id == 2).First().IsChanged = true;
            Save();
        }
    }

    public void Apply()
    {
        // Uses state 2 of the global "*" setting, not this room's. Objects are shown by scaling
        // them to 1 and hidden by scaling them to zero, not by deactivating them.
        if (GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*").First().States.Where(c => c.Id == 2).First().IsChanged)
        {
            lights.transform.localScale = new Vector3(1f, 1f, 1f);
            GlobalProperties.AudioManager.Play("FX_PowerGenerator", false);
            smoke.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            lights.transform.localScale = Vector3.zero;
            smoke.transform.localScale = Vector3.zero;
            
        }


        foreach (RoomState s in Setting.States)
        {
            if (s.Id == 2)
            {
                if (s.IsChanged)
                {
                    // A picked-up can is put in the inventory state; otherwise it stays placed in
                    // the room.
                    gasCan.stateProperty = Item.ItemState.InInventory;
                }
                else
                {
                    gasCan.stateProperty = Item.ItemState.InEnvironment;
                }
            }       
        }
    }

    public void Save()
    {
        // Called after every state change so the game controller always holds the current R4
        // states.
        GlobalProperties.GameController.SaveRoomSetting(Setting);
    }
}
