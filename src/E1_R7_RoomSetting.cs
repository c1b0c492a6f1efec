/*
 * Keeps room R7's progress as numbered RoomState flags and shows that progress in the scene. Start
 * hooks the key card, watch and safe events. It then copies the saved flags from GameController
 * or, when none are found, seeds four unset ones. Next it calls Apply to set up the laptop,
 * lights, safe and items, and then saves. Each event handler sets one flag and saves at once, so
 * progress is stored as it happens. Apply also reads flag 2 of the shared "*" setting, which no
 * handler here writes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Timeline;

public class E1_R7_RoomSetting : MonoBehaviour, IRoomSetting
{
    public GameObject laptop;
    public UseItem laptopUseItem;
    private Animator laptopAnimator;
    public GameObject lights;
    public GameObject safe;
    private UseItem safeUseItem;
    public GameObject keyCard;
    private Pickup KeyCardPickup;
    public GameObject watch;
    public Pickup watchPickup;
    /// <summary>
    /// Setting is the flag list this component owns and writes back through Save; RoomName is the
    /// key for the GameController lookup.
    /// </summary>
    public string RoomName { get; set; }
    public RoomSetting Setting { get; set; }

    void Start()
    {
        GameGlobalProperties.PuzzleHelper.Invisible();

        RoomName = "R7";
        Setting = new RoomSetting();
        Setting.RoomName = RoomName;
        laptopAnimator = laptop.GetComponent<Animator>();
        Safe safeScript = safe.GetComponent<Safe>();

        KeyCardPickup = keyCard.GetComponent<Pickup>();
        watchPickup = watch.GetComponent<Pickup>();

        KeyCardPickup.OnPickedUp += KeyCardPickup_IsDone;
        watchPickup.OnPickedUp += WatchPickup_OnPickedUp;
        // These subscriptions must come before Apply. When the saved safe flag is set, Apply calls
        // OpenSafe, which raises AccessGranted and runs SafeScript_AccessGranted, so flag 1 is set
        // again and saved.
        safeScript.AccessGranted += SafeScript_AccessGranted;

        var roomSetting = GlobalProperties.GameController.FindRoomSetting(RoomName);

        // A null result means R7 has no stored setting yet; otherwise the stored RoomState entries
        // are added to a new list inside a fresh RoomSetting.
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
            var roomState1 = new RoomState() { Id = 1, IsChanged = false }; //Pickup Safe
            var roomState2 = new RoomState() { Id = 2, IsChanged = false }; //PickupLaptop
            var roomState3 = new RoomState() { Id = 3, IsChanged = false }; //PickupKeyCatd
            var roomState4 = new RoomState() { Id = 4, IsChanged = false }; //PickupWatch

            // The handlers and Apply look up Ids 1, 3 and 4 with First, which throws when nothing
            // matches, so these Ids must be present in seeded and loaded data alike.
            Setting.States.Add(roomState1);
            Setting.States.Add(roomState2);
            Setting.States.Add(roomState3);
            Setting.States.Add(roomState4);
        }

        Apply();
        GlobalProperties.GameController.SetGlobalUI();
        // Saving after Apply stores the seeded flags on a first visit, so the next FindRoomSetting
        // call for R7 returns them.
        Save();
    }

    /// <summary>
    /// Flag 4 records that the watch was taken; it is saved at once so the stored state matches the
    /// pickup.
    /// </summary>
    private void WatchPickup_OnPickedUp()
    {
        // Watch
        Setting.States.Where(c => c.Id == 4).First().IsChanged = true;
        Save();
    }

    /// <summary>
    /// Raised by Safe.OpenSafe, both after a correct keypad code and when Apply reopens a safe that
    /// was already opened; either way flag 1 ends true and is saved.
    /// </summary>
    private void SafeScript_AccessGranted()
    {
        //Safe
        Setting.States.Where(c => c.Id == 1).First().IsChanged = true;
        Save();
    }

    /// <summary>
    /// If GetComponent finds no Safe, or a field is null, the exception is swallowed and the
    /// unsubscriptions after it are skipped.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            //remove event listener
            //KeyCard
            KeyCardPickup.OnPickedUp -= KeyCardPickup_IsDone;
            //Safe
            Safe safeScript = safe.GetComponent<Safe>();
            safeScript.AccessGranted -= SafeScript_AccessGranted;
            watchPickup.OnPickedUp -= WatchPickup_OnPickedUp;

        }
        catch
        {

        }
    }

    private void KeyCardPickup_IsDone()
    {
        // KeyCard
        Setting.States.Where(c => c.Id == 3).First().IsChanged = true;
        Save();
    }

    private void CarKeysPickup_IsDone()
    {
        //carkeys pickup
        Setting.States.Where(c => c.Id == 2).First().IsChanged = true;
        Save();
    }



    /// <summary>
    /// Turns flags into scene state and can be run again at any time. With master flag 2 false the
    /// laptop's UseItem is disabled, the lights are scaled to zero and "TurnOn" is false. Example:
    /// flag 1 true, flag 3 true, flag 4 false opens the safe, marks the key card InInventory, and
    /// marks the watch InEnvironment and shows it.
    /// </summary>
    public void Apply()
    {
        // First throws here if the "*" setting or its flag 2 is missing.
        var passed = GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*")
            .First().States.Where(c => c.Id == 2).First().IsChanged;
        if (passed)
        {
            laptopUseItem.IsEnabled = true;
            lights.transform.localScale = new Vector3(1, 1, 1);

            laptopAnimator.SetBool("TurnOn", true);

        }
        else
        {
            laptopUseItem.IsEnabled = false;
            lights.transform.localScale = Vector3.zero;

            laptopAnimator.SetBool("TurnOn", false);
        }

        Safe safeScript = safe.GetComponent<Safe>();
        foreach (var state in Setting.States)
        {
            if (state.Id == 1)
            {
                if (state.IsChanged) // if true safe open
                {
                    safeScript.OpenSafe();
                    safeScript.ShowSafeItems();
                }
                else
                {
                    safeScript.CloseSafe();
                    safeScript.HideSafeItems();
                }
            }
            else if (state.Id == 3)
            {
                if (state.IsChanged)
                {
                    keyCard.GetComponent<Item>().stateProperty = Item.ItemState.InInventory;
                }
                else
                {
                    keyCard.GetComponent<Item>().stateProperty = Item.ItemState.InEnvironment;
                    // An untaken key card is shown only while the safe flag is set; with flag 1
                    // false it stays hidden at zero scale.
                    if (Setting.States.Where(c => c.Id == 1).First().IsChanged)
                    {
                        safeScript.ShowKeyCard();
                    }
                    else
                    {
                        safeScript.HideKeyCard();
                    }
                }
            }
            else if (state.Id == 4)
            {
                if (state.IsChanged)
                {
                    watch.GetComponent<Item>().stateProperty = Item.ItemState.InInventory;
                }
                else
                {
                    watch.GetComponent<Item>().stateProperty = Item.ItemState.InEnvironment;
                    // The same rule as for the key card: an untaken watch is visible only when
                    // flag 1 says the safe is open.
                    if (Setting.States.Where(c => c.Id == 1).First().IsChanged)
                    {
                        safeScript.ShowWatch();
                    }
                    else
                    {
                        safeScript.HideWatch();
                    }
                }
            }

        }
    }
    /// <summary>
    /// Hands the whole Setting to GameController; every flag change in this class ends with this
    /// call.
    /// </summary>
    public void Save()
    {
        GlobalProperties.GameController.SaveRoomSetting(Setting);
    }
}
