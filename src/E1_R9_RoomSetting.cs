/*
 * Keeps room R9's single flag, whether the hand gun has been taken, in a RoomSetting saved through
 * GameController. Start hooks the gun's pickup and restores the stored flag or seeds it as unset.
 * It then applies the flag to the gun's Item state and saves. Picking up the gun sets the flag and
 * saves again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Timeline;

public class E1_R9_RoomSetting : MonoBehaviour, IRoomSetting
{
    public Pickup handGunPickup;
    public string RoomName { get; set; }
    public RoomSetting Setting { get; set; }

    // Use this for initialization
    void Start()
    {
        GameGlobalProperties.PuzzleHelper.Invisible();
        RoomName = "R9";
        Setting = new RoomSetting();
        Setting.RoomName = "R9";
        if (handGunPickup != null)
        {
            handGunPickup.OnPickedUp += HandGunPickup_OnPickedUp;
        }

        var roomSetting = GlobalProperties.GameController.FindRoomSetting(RoomName);

        // A stored setting replaces the one built above, and its states are added to a new list.
        if (roomSetting != null)
        {
            Setting = new RoomSetting();
            Setting.RoomName = RoomName;

            //get saved data from global storage
            Setting.States.AddRange(roomSetting.States);
        }
        else
        {
            Setting = new RoomSetting();
            Setting.RoomName = RoomName;

            //use for first time or allow only inside of this room
            var roomState1 = new RoomState() { Id = 1, IsChanged = false };


            Setting.States.Add(roomState1);
        }

        Apply();

        Save();
    }

    /// <summary>
    /// Flag 1 is the only flag here; First throws if a stored setting lacks it.
    /// </summary>
    private void HandGunPickup_OnPickedUp()
    {
        Setting.States.Where(c => c.Id == 1).First().IsChanged = true;
        Save();
    }

    /// <summary>
    /// The empty catch drops the exception raised when handGunPickup is unassigned.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            //remove event listener
            handGunPickup.OnPickedUp -= HandGunPickup_OnPickedUp;

        }
        catch
        {

        }
    }



    /// <summary>
    /// Example: a first visit seeds flag 1 as false, so the gun starts InEnvironment; once it is
    /// picked up and saved, later visits mark it InInventory.
    /// </summary>
    public void Apply()
    {
        foreach (var state in Setting.States)
        {

            if (state.Id == 1)
            {
                if (state.IsChanged)
                {
                    handGunPickup.gameObject.GetComponent<Item>().stateProperty = Item.ItemState.InInventory;
                }
                else
                {
                    handGunPickup.gameObject.GetComponent<Item>().stateProperty = Item.ItemState.InEnvironment;
                }
            }

        }
    }

    public void Save()
    {
        GlobalProperties.GameController.SaveRoomSetting(Setting);
    }


}
