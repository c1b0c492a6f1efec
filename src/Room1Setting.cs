/*
 * Loads, applies and saves the persisted state of room R1. Start finds the crowbar, knife and
 * backpack items by serial and the door's interaction components, and subscribes to their pickup
 * and keypad events. It then copies the saved states from the game controller or, on a first
 * visit, builds five default states and sets the agent's entry point. Apply pushes each state onto
 * the scene: where the items are, the backpack visuals and inventory UI, whether the playable cut
 * scene runs, and whether the door opens directly or needs the keypad. Each event handler flips
 * one state's IsChanged and calls Save, so later loads replay it through Apply.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Room1Setting : MonoBehaviour, IRoomSetting
{
    /// <summary>
    /// Current room states; E1_R0_Gameplay and E1_R0_Player also find this component by name and
    /// write to it.
    /// </summary>
    public RoomSetting Setting { get ; set ; }
    public string RoomName { get; set; }
    public GameObject playableCutScene;
    public GameObject door;
    
    /// <summary>
    /// 0 while the playable cut scene is active and 1 after it; set by Apply and by
    /// E1_R0_Gameplay.Update.
    /// </summary>
    internal int cutScenestate;
    Item crowbar;
    Item knife;
    Item backPack;
    DoorInteraction doorInteraction;
    UseKeypad useKeyPad;
    void Start()
    {
        GameGlobalProperties.PuzzleHelper.Invisible();
        RoomName = "R1";
        Setting = new RoomSetting();
        Setting.RoomName = RoomName;
        GameObject keypadContainer = GameObject.Find("KeypadContainer");
        // Scaled to zero rather than deactivated, so later GameObject.Find calls for
        // KeypadContainer still locate it.
        keypadContainer.transform.localScale = Vector3.zero;
        Item[] items = FindObjectsOfType<Item>();
        // FirstOrDefault leaves a field null when no item has the serial; the subscriptions below
        // and Apply skip null items.
        crowbar = items.Where(c => c.serial == "E1R1Crowbar").FirstOrDefault();
        knife = items.Where(c => c.serial == "E1R1Knife").FirstOrDefault();
        backPack = items.Where(c => c.serial == "E1R1BackPack").FirstOrDefault();
        doorInteraction = door.GetComponent<DoorInteraction>();
        useKeyPad = door.GetComponent<UseKeypad>();
        // This is UseKeypad's own AccessGranted event, not KeypadButton's.
        useKeyPad.AccessGranted += UseKeyPad_AccessGranted;

        if (crowbar != null)
        {
            Pickup pickupScript = crowbar.GetComponent<Pickup>();
            if(pickupScript != null)
            {
                pickupScript.OnPickedUp += PickupScript_IsDone;
            }
        }

        if (knife != null)
        {
            Pickup pickupKnifeScript = knife.GetComponent<Pickup>();
            if(pickupKnifeScript != null)
            {
                pickupKnifeScript.OnPickedUp += PickupKnifeScript_IsDone;
                
            }
        }
        if (backPack != null)
        {
            Pickup pickupBackPackScript = backPack.GetComponent<Pickup>();
            if(pickupBackPackScript != null)
            {
                pickupBackPackScript.OnPickedUp += PickupBackPackScript_IsDone;
            }
        }
        

        // Load per room setting
        RoomSetting roomSetting = GlobalProperties.GameController.FindRoomSetting(RoomName);
        // A non-null result means the room was saved before: its states are copied into a new
        // setting, and a state id missing from it is simply never applied.
        if (roomSetting != null)
        {
            // Create New Setting
            Setting = new RoomSetting();
            Setting.RoomName = RoomName;
            Setting.States.AddRange(roomSetting.States);
        }
        else
        {
            // Setting Default values:
            RoomState crowbar_IsPickup = new RoomState
            {
                Id = ((int) State.E1_R1_Crowbar_IsPickup),
                IsChanged = false
            };
            
            RoomState knife_IsPickup = new RoomState
            {
                Id = ((int) State.E1_R1_Knife_IsPickup),
                IsChanged = false
            };

            RoomState backPack_IsPickup = new RoomState
            {
                Id = ((int) State.E1_R1_BackPack_IsPickup),
                IsChanged = false
            };

            RoomState isHappen = new RoomState
            {
                Id = ((int) State.IsHappen),
                IsChanged = false
            };
            
            RoomState keypad_PassGained = new RoomState
            {
                Id = ((int) State.E1_R1_KeyPad_IsRightPassword_IsGained),
                IsChanged = false
            };

            // The order of Add is the order Apply walks, so the backpack is handled before
            // IsHappen and the keypad state last.
            Setting = new RoomSetting();
            Setting.RoomName = RoomName;
            Setting.States.Add(crowbar_IsPickup);
            Setting.States.Add(knife_IsPickup);
            Setting.States.Add(backPack_IsPickup);
            Setting.States.Add(isHappen);
            Setting.States.Add(keypad_PassGained);

            // Entry path and position for a first visit; the position matches the cut scene's
            // start point and keeps the agent's current z.
            GlobalProperties.EntryOriginNode = "Node (1)";
            GlobalProperties.EntryDestinationNode = "Node (2)";
            GlobalProperties.EntryPathName = "Path (1)";
            GlobalProperties.EntryRoomPosition = new Vector3(7.05f, -1.3f, GlobalProperties.Agent.transform.position.z);
            Vector3 entryRoomScale = GlobalProperties.Agent.transform.localScale;
            // Forces a positive x scale, for example -1 becomes 1, alongside EntryDirection being
            // set to Right.
            entryRoomScale.x = Mathf.Abs(GlobalProperties.Agent.transform.localScale.x);
            GlobalProperties.Agent.transform.localScale = entryRoomScale;
            GlobalProperties.EntryDirection = GlobalProperties.Direction.Right;

            GlobalProperties.AudioManager.Play("Music_Background", false);
        }
        // Apply must come after every field above is set: it uses the items, the door components
        // and Setting, and its IsHappen branch calls into E1_R0_Gameplay, which finds this
        // component and reads Setting again.
        Apply();
        GlobalProperties.AudioManager.Stop("FX_Ambient");
        // Saves even an unchanged setting, so a first visit writes its defaults.
        Save();

    }

    /// <summary>
    /// Removes all subscriptions in one try block; if any step throws, for example on a null item,
    /// the removals after it are skipped and the exception is swallowed.
    /// </summary>
    private void OnDestroy () {
        try {
            useKeyPad.AccessGranted -= UseKeyPad_AccessGranted;
            Pickup pickupScript = crowbar.GetComponent<Pickup>();
            pickupScript.OnPickedUp -= PickupScript_IsDone;
            Pickup pickupKnifeScript = knife.GetComponent<Pickup>();
            pickupKnifeScript.OnPickedUp -= PickupKnifeScript_IsDone;
            Pickup pickupBackPackScript = backPack.GetComponent<Pickup>();
            pickupBackPackScript.OnPickedUp -= PickupBackPackScript_IsDone;
        } catch { }
    }

    /// <summary>
    /// Records the solved keypad and saves the room, then saves the whole game only while the
    /// master "*" setting's cut-scene-finished flag is unset; exceptions from that lookup skip the
    /// game save.
    /// </summary>
    private void UseKeyPad_AccessGranted () {
        Setting.States.Where (c => c.Id == ((int) State.E1_R1_KeyPad_IsRightPassword_IsGained))
            .First ()
            .IsChanged = true;
        Save ();
        try {
            if (!GlobalProperties.GameController.FindRoomSetting ("*")
                .States
                .Where(c => c.Id == ((int) MasterRoomSetting.State.E1_IsPlay03_CutSceneFinished))
                .First().IsChanged) {
                GlobalProperties.GameController.SaveGame ();
            }
        } catch { }
    }

    private void PickupKnifeScript_IsDone()
    {
        // The Count guard skips an empty state list; with states present but no knife entry, First
        // throws.
        if (Setting.States.Count > 0)
        {
            Setting.States.Where(c => c.Id == ((int) State.E1_R1_Knife_IsPickup)).First().IsChanged = true;
            Save();
        }
    }

    private void PickupScript_IsDone()
    {
        // Same pattern as the knife handler, for the crowbar state.
        if (Setting.States.Count > 0)
        {
            Setting.States.Where(c => c.Id == ((int) State.E1_R1_Crowbar_IsPickup)).First().IsChanged = true;
            Save();
        }
    }

    private void PickupBackPackScript_IsDone()
    {
        // Same pattern again, for the backpack state.
        if(Setting.States.Count > 0)
        {
            Setting.States.Where(c => c.Id == ((int) State.E1_R1_BackPack_IsPickup)).First().IsChanged = true;
            Save();
        }
    }

    /// <summary>
    /// Walks Setting.States in order and applies each known id; unknown ids are ignored, and a null
    /// item leaves its state unapplied.
    /// </summary>
    public void Apply()
    {
        foreach (RoomState item in Setting.States)
        {
            if(item.Id == ((int) State.E1_R1_Crowbar_IsPickup))
            {
                if (crowbar != null)
                {
                    if (item.IsChanged)
                    {
                        crowbar.stateProperty = Item.ItemState.InInventory;
                    }
                    else
                    {
                        crowbar.stateProperty = Item.ItemState.InEnvironment;
                    }
                }
            }
            else if(item.Id == ((int) State.E1_R1_Knife_IsPickup))
            {
                if(knife != null)
                {
                    if(item.IsChanged)
                    {
                        knife.stateProperty = Item.ItemState.InInventory;
                    }
                    else
                    {
                        knife.stateProperty = Item.ItemState.InEnvironment;
                    }
                }
            }
            else if(item.Id == ((int) State.E1_R1_BackPack_IsPickup))
            {
                if (backPack != null)
                {
                    if(item.IsChanged)
                    {
                        backPack.stateProperty = Item.ItemState.InInventory;
                        // A picked-up backpack shows the three backpack slots on the agent
                        // skeleton, allows pickups, turns off the backpack's BackPack script and
                        // shows the inventory button and using slot; the else branch reverses each
                        // of these steps.
                        Spine.Unity.SkeletonAnimator player = GlobalProperties.Agent.GetComponent<Spine.Unity.SkeletonAnimator>();
                        player.SetSlotState("BackPack", true);
                        player.SetSlotState("BackPackBandLeft", true);
                        player.SetSlotState("BackPackBandRight", true);
                        
                        GlobalProperties.AllowPickup = true;
                        backPack.GetComponent<BackPack>().isEnabled = false;
                        GlobalProperties.InventoryButton.Show();
                        GlobalProperties.UsingSlot.Show();
                    }
                    else
                    {
                        backPack.stateProperty = Item.ItemState.InEnvironment;
                        Spine.Unity.SkeletonAnimator player = GlobalProperties.Agent.GetComponent<Spine.Unity.SkeletonAnimator>();
                        player.SetSlotState("BackPack", false);
                        player.SetSlotState("BackPackBandLeft", false);
                        player.SetSlotState("BackPackBandRight", false);
                        
                        GlobalProperties.AllowPickup = false;
                        backPack.GetComponent<BackPack>().isEnabled = true;
                        GlobalProperties.InventoryButton.Hide();
                        GlobalProperties.UsingSlot.Hide();
                    }                    
                }
            }
            else if(item.Id == ((int) State.IsHappen))
            {
                // IsChanged true means the cut scene has already happened, so it is skipped and
                // normal play restored; DisablePlayableCutScene also saves this setting.
                if(item.IsChanged)
                {
                    playableCutScene.GetComponent<E1_R0_Gameplay>().DisablePlayableCutScene();
                    cutScenestate = 1;
                }
                else
                {
                    GlobalProperties.Agent.GetComponent<Player>().ShowBackPack(true);
                    // Otherwise the cut scene starts and cutScenestate goes to 0.
                    playableCutScene.GetComponent<E1_R0_Gameplay>().EnablePlayableCutScene();
                    cutScenestate = 0;
                }
            }
            else if (item.Id == ((int) State.E1_R1_KeyPad_IsRightPassword_IsGained)) {
                // With the keypad solved the door opens directly; unsolved, the door needs the
                // keypad.
                if (item.IsChanged) {
                    doorInteraction.IsEnabled = true;
                    useKeyPad.IsEnabled = false;
                } else {
                    doorInteraction.IsEnabled = false;
                    useKeyPad.IsEnabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Hands the whole Setting to the game controller; each handler calls this right after changing
    /// a state.
    /// </summary>
    public void Save()
    {
        GlobalProperties.GameController.SaveRoomSetting(Setting);
    }
}
