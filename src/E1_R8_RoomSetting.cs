/*
 * Tracks room R8's pickups (password, adapter, black light and car keys) as four numbered flags
 * stored through GameController. Start wires the pickup events for whichever objects are assigned,
 * then restores or seeds the flags. It runs Apply to set each item's state and the lights, then
 * gates the car keys on flag 7 of the shared "*" setting before saving. Each pickup handler sets
 * its flag and saves at once. The "*" setting is only read here, never written.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Timeline;

/// <summary>
///This script handles all pickup items in @R8 and solves the problem
/// </summary>
public class E1_R8_RoomSetting : MonoBehaviour
{
    public string RoomName { get; set; }
    public RoomSetting Setting { get; set; }
    //password
    public GameObject password;
    /// <summary>
    /// Filled in Start only when password is assigned; Apply writes through it for flag 1.
    /// </summary>
    private Item passwordItem;
    private Pickup passwordPickUp;
    //adapter
    public GameObject adapter;
    private Item adapterItem;
    private Pickup adapterPickUp;
    //lights
    public GameObject lights;
    //blacklight
    public GameObject blackLight;
    private Item blackLightItem;
    private Pickup blackLightPickUp;
    //car keys
    public Pickup carKeysPickup;

    // Use this for initialization
    void Start()
    {
        GameGlobalProperties.PuzzleHelper.Invisible();

        RoomName = "R8";
        Setting = new RoomSetting();
        Setting.RoomName = RoomName;

        //init
        if (password != null)
        {
            // Each object is wired only when it is assigned in the Inspector, and OnDestroy checks
            // the same Pickup fields before unsubscribing.
            passwordItem = password.GetComponent<Item>();
            passwordPickUp = password.GetComponent<Pickup>();
            passwordPickUp.OnPickedUp += PasswordPickUp_IsDone;
        }
        if (adapter != null)
        {
            adapterItem = adapter.GetComponent<Item>();
            adapterPickUp = adapter.GetComponent<Pickup>();
            adapterPickUp.OnPickedUp += AdapterPickUp_IsDone;
        }
        if (blackLight != null)
        {
            blackLightItem = blackLight.GetComponent<Item>();
            blackLightPickUp = blackLight.GetComponent<Pickup>();
            blackLightPickUp.OnPickedUp += BlackLightPickUp_IsDone;
        }

        if (carKeysPickup != null)
        {
            carKeysPickup.OnPickedUp += CarKeysPickup_OnPickedUp;
        }

        // Null means no stored R8 setting; a stored one has its states added to a new list in a
        // fresh RoomSetting.
        var roomSetting = GlobalProperties.GameController.FindRoomSetting(RoomName);
        if (roomSetting != null)
        {

            Setting = new RoomSetting();
            Setting.RoomName = RoomName;

            //get saved data from global storage
            Setting.States.AddRange(roomSetting.States);
        }
        else
        {
            // Ids 1 to 4 stand for password, adapter, black light and car keys, matching the
            // branches in Apply and the handlers.
            var roomState1 = new RoomState() { Id = 1, IsChanged = false }; //Pickup password
            var roomState2 = new RoomState() { Id = 2, IsChanged = false }; //Pickup Adapter
            var roomState3 = new RoomState() { Id = 3, IsChanged = false }; //Pickup BlackeLight
            var roomState4 = new RoomState() { Id = 4, IsChanged = false }; //Pickup CarKeys

            Setting = new RoomSetting();
            Setting.RoomName = RoomName;
            Setting.States.Add(roomState1);
            Setting.States.Add(roomState2);
            Setting.States.Add(roomState3);
            Setting.States.Add(roomState4);
        }


        Apply();
        GlobalProperties.GameController.SetGlobalUI();

        // This runs after Apply, so the car keys' Item state from flag 4 is set first and the gate
        // is applied on top. First throws if the "*" setting or its flag 7 is missing. With flag 7
        // false the pickup is disabled and its tag emptied.
        bool keys = GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*")
            .First().States.Where(c => c.Id == 7).First().IsChanged;
        carKeysPickup.isEnabled = keys;
        if (keys)
        {
            carKeysPickup.gameObject.tag = "Interactable";
        }
        else
        {
            carKeysPickup.gameObject.tag = string.Empty;
        }

        // Saving last stores the seeded flags on a first visit.
        Save();

    }

    /// <summary>
    /// Flag 4 records that the car keys were taken, and it is saved at once.
    /// </summary>
    private void CarKeysPickup_OnPickedUp()
    {
        //Car keys State
        Setting.States.Where(c => c.Id == 4).First().IsChanged = true;
        Save();
    }



    /// <summary>
    /// Each unsubscribe is null-checked against the fields Start filled, so objects that were never
    /// wired are skipped; the try drops any other exception.
    /// </summary>
    private void OnDestroy()
    {
        try
        {

            //remove event listener
            if (passwordPickUp != null)
            {
                passwordPickUp.OnPickedUp -= PasswordPickUp_IsDone;
            }

            if (adapterPickUp != null)
            {
                adapterPickUp.OnPickedUp -= AdapterPickUp_IsDone;
            }


            if (blackLightPickUp != null)
            {
                blackLightPickUp.OnPickedUp -= BlackLightPickUp_IsDone;
            }

            if (carKeysPickup != null)
            {
                carKeysPickup.OnPickedUp -= CarKeysPickup_OnPickedUp;
            }


        }
        catch
        {

        }
    }

    private void PasswordPickUp_IsDone()
    {
        // The Count guard skips the write on an empty list. A non-empty list without Id 1 still
        // makes First throw; the same holds for the two handlers below.
        if (Setting.States.Count > 0)
        {
            Setting.States.Where(c => c.Id == 1).First().IsChanged = true;
            Save();
        }
    }
    private void AdapterPickUp_IsDone()
    {
        if (Setting.States.Count > 0)
        {
            Setting.States.Where(c => c.Id == 2).First().IsChanged = true;
            Save();
        }
    }
    private void BlackLightPickUp_IsDone()
    {
        if (Setting.States.Count > 0)
        {
            Setting.States.Where(c => c.Id == 3).First().IsChanged = true;
            Save();
        }
    }

    /// <summary>
    /// Sets the lights from master flag 2 and each item's Item state from its own flag: set means
    /// InInventory, unset means InEnvironment. Example: flag 1 true and flag 2 false put the
    /// password InInventory and the adapter InEnvironment. Only the lights are scaled here.
    /// </summary>
    public void Apply()
    {
        var passed = GlobalProperties.GameController.RoomSettings
            .Where(c => c.RoomName == "*").First()
            .States.Where(c => c.Id == 2).First().IsChanged;
        if (passed)
        {
            lights.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            lights.transform.localScale = Vector3.zero;
        }
        foreach (var state in Setting.States)
        {
            if (state.Id == 1)
            {
                if (state.IsChanged)
                {
                    passwordItem.stateProperty = Item.ItemState.InInventory;
                }
                else
                {
                    passwordItem.stateProperty = Item.ItemState.InEnvironment;
                }

            }
            else if (state.Id == 2)
            {
                if (state.IsChanged)
                {
                    adapterItem.stateProperty = Item.ItemState.InInventory;
                }
                else
                {
                    adapterItem.stateProperty = Item.ItemState.InEnvironment;
                }

            }
            else if (state.Id == 3)
            {
                if (state.IsChanged)
                {
                    blackLightItem.stateProperty = Item.ItemState.InInventory;
                }
                else
                {
                    blackLightItem.stateProperty = Item.ItemState.InEnvironment;
                }

            }
            else if (state.Id == 4)
            {
                if (state.IsChanged)
                {
                    // The car keys' Item is fetched from the Pickup's GameObject on each call
                    // instead of being cached.
                    carKeysPickup.GetComponent<Item>().stateProperty = Item.ItemState.InInventory;
                }
                else
                {
                    carKeysPickup.GetComponent<Item>().stateProperty = Item.ItemState.InEnvironment;
                }

            }
        }
    }

    /// <summary>
    /// Sends the whole Setting to GameController; every handler calls this after changing a flag.
    /// </summary>
    public void Save()
    {
        GlobalProperties.GameController.SaveRoomSetting(Setting);
    }
}
