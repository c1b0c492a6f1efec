/*
 * Loads, applies and saves the stored state of room R6. Start builds a RoomSetting with state 1
 * (hose) and state 2 (left door). It copies the stored states if GameController already has R6,
 * and uses false defaults otherwise. It then calls Apply, refreshes the global UI and saves. The
 * hose pickup and the crowbar IsDone events each set their state and save again. Apply also shows
 * or hides the lights from state 2 of the "*" setting.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class R1_R6_RoomSetting : MonoBehaviour, IRoomSetting
{
    public GameObject hose;
    private Item hoseItem;
    private Pickup hosePickUp;
    public GameObject door;
    public GameObject lights;
    private DoorInteraction doorInteraction;
    private E1_R6_UseCrowbarOnDoor doorUseCrowbar;
    private E1_R6_LeftDoorControl doorControl;

    public string RoomName
    {
        get;
        set;
    }
    public RoomSetting Setting
    {
        get;
        set;
    }

    // Start is called before the first frame update
    void Start()
    {
        GameGlobalProperties.PuzzleHelper.Invisible();

        RoomName = "R6";
        // Both branches below replace this object. The one built later is what Apply and Save use.
        Setting = new RoomSetting();
        Setting.RoomName = RoomName;
        
        if(hose != null) {
            hoseItem = hose.GetComponent<Item>();
            hosePickUp = hose.GetComponent<Pickup>();
            hosePickUp.OnPickedUp += HosePickUp_IsDone;            
        }

        if(door != null)
        {
            doorInteraction = door.GetComponent<DoorInteraction>();            
            doorUseCrowbar = door.GetComponent<E1_R6_UseCrowbarOnDoor>();
            doorControl = door.GetComponent<E1_R6_LeftDoorControl>();            
            doorUseCrowbar.IsDone += DoorUseCrowbar_IsDone;
        }        

        RoomSetting state = GlobalProperties.GameController.FindRoomSetting(RoomName);

        if (state != null)
        {
            Setting = new RoomSetting();
            Setting.RoomName = RoomName;            
            // Copies references to the stored states. Their IsChanged values are assigned through
            // First(), so RoomState is a class, and later changes here also alter the
            // GameController's stored R6 states.
            Setting.States.AddRange(state.States);
        }
        else
        {
            // In a fresh room both states start false, so the hose lies in the room and the door
            // is locked.
            RoomState hoseState = new RoomState
            {
                Id = 1,
                IsChanged = false
            };

            RoomState doorState = new RoomState
            {
                Id = 2,
                IsChanged = false
            };

            Setting = new RoomSetting();
            Setting.RoomName = RoomName;            
            Setting.States.Add(hoseState);
            Setting.States.Add(doorState);
        }
        
        // Apply uses hoseItem, lights and the door components, so it must run after the lookups
        // above.
        Apply();        
        GlobalProperties.GameController.SetGlobalUI();
        Save();
    }

    private void DoorUseCrowbar_IsDone()
    {
        // Skips the update when there are no states. First() still throws if Id 2 is absent.
        if(Setting != null && Setting.States != null && Setting.States.Count > 0)
        {
            Setting.States.Where(c => c.Id == 2).First().IsChanged = true;

            Save();
        }
    }

    private void OnDestroy()
    {
        try
        {
            if(hosePickUp != null)
            {
                hosePickUp.OnPickedUp -= HosePickUp_IsDone;
            }

            if(doorInteraction != null)
            {
                doorUseCrowbar.IsDone -= DoorUseCrowbar_IsDone;
            }
        }catch { }
    }

    private void HosePickUp_IsDone()
    {        
        // This checks only the count. First() throws if state 1 is missing.
        if(Setting.States.Count > 0)
        {
            Setting.States.Where(c => c.Id == 1).First().IsChanged = true;
            Save();
        }
    }

    public void Apply()
    {
        // Reads state 2 of the global "*" setting, not this room's state 2.
        bool lightsOn = GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*").First().States.Where(c => c.Id == 2).First().IsChanged;
        
        if(lightsOn)
        {
            lights.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            lights.transform.localScale = Vector3.zero;
        }
        
        // States with an Id other than 1 or 2 are ignored.
        foreach (RoomState state in this.Setting.States)
        {            
            if (state.Id == 1) //Remove Hose
            {
                if(state.IsChanged)
                {
                    hoseItem.stateProperty = Item.ItemState.InInventory;
                }
                else
                {
                    hoseItem.stateProperty = Item.ItemState.InEnvironment;                    
                }
            } else if (state.Id == 2) //Open left door
            {
                if (state.IsChanged)
                {                    
                    // Open door: DoorInteraction handles clicks, and the locked message and
                    // crowbar use are off. A closed door reverses all three.
                    doorInteraction.IsEnabled = true;
                    doorControl.IsEnabled = false;
                    doorUseCrowbar.IsEnabled = false;
                }
                else
                {                    
                    doorInteraction.IsEnabled = false;
                    doorControl.IsEnabled = true;
                    doorUseCrowbar.IsEnabled = true;
                }
            }

        }
    }

    public void Save()
    {        
        // Writes the whole Setting to GameController. It is called after every state change.
        GlobalProperties.GameController.SaveRoomSetting(this.Setting);
    }
}
