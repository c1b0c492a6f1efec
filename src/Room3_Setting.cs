/*
 * Keeps room R3's four saved states in line with the scene. State 1 is the hose used on the car, 2
 * is the gas can used on the car, 3 is the toolbox picked up, and 4 is the van moved by the car
 * keys animation. Start hooks the car's two UseItem components (matched by item serial), the
 * toolbox pickup and the keys animation, then loads the saved states or creates all four as
 * unchanged, calls Apply and saves. Each handler marks its state and saves. The gas can handler
 * also sets global "*" state 1, and it and the keys handler call SaveGame unless the cut-scene
 * state is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using static CarKeysInteractionManager;


public class Room3_Setting : MonoBehaviour, IRoomSetting
{

    public GameObject car;
    public GameObject car_hose;
    public GameObject car_hose_can;
    public CarInteractionManager carInteractionManager;
    public GameObject toolBox;
    public CarKeysInteractionManager carKeyInteractionManager;
    public GameObject vanAnimated;
    public Vector3 vanStartPosition;
    public GameObject vanFinalPositionMarker;
    public DoorInteraction trapDoorInteraction;


    public string RoomName { get; set; }
    public RoomSetting Setting { get; set; }


    private Item toolBoxItem;
    private Pickup toolboxPickUp;



    // Use this for initialization
    void Start()
    {
        GameGlobalProperties.PuzzleHelper.Invisible();

        RoomName = "R3";
        Setting = new RoomSetting();
        Setting.RoomName = RoomName;
        //first init and run time
        UseItem[] useItems = car.GetComponents<UseItem>();
        // FirstOrDefault returns null when no UseItem has that serial, and the subscription below
        // would then throw.
        UseItem hose = useItems.Where(c => c.itemSerial == "E1R6Hose").FirstOrDefault();
        UseItem gasCan = useItems.Where(c => c.itemSerial == "E1R4GasCan").FirstOrDefault();
        hose.OnAfterItemUsed += UseHose_IsDone;
        gasCan.OnAfterItemUsed += UseCan_IsDone;

        toolBoxItem = toolBox.GetComponent<Item>();
        if (toolBox != null)
        {
            toolboxPickUp = toolBox.gameObject.GetComponent<Pickup>();
            // Picking up the toolbox marks state 3.
            toolboxPickUp.OnPickedUp += ToolboxPickUp_IsDone;
        }

        if (carKeyInteractionManager != null)
        {
            // The end of the keys animation marks state 4 and moves the van there.
            carKeyInteractionManager.OnAnimationComplete += CarKeyInteractionManager_OnAnimationComplete;
        }

        //load from savedata
        RoomSetting r = GlobalProperties.GameController.FindRoomSetting(RoomName);
        if (r != null)
        {
            Setting = new RoomSetting();
            Setting.RoomName = RoomName;
            // The saved RoomState objects are shared with the new list, not copied.
            Setting.States.AddRange(r.States);
        }
        else
        {
            //always start from first
            RoomState state1 = new RoomState { Id = 1, IsChanged = false };            
            RoomState state2 = new RoomState { Id = 2, IsChanged = false };
            RoomState state3 = new RoomState { Id = 3, IsChanged = false };
            RoomState state4 = new RoomState { Id = 4, IsChanged = false };


            Setting = new RoomSetting();
            Setting.RoomName = RoomName;
            Setting.States.Add(state1);
            Setting.States.Add(state2);
            Setting.States.Add(state3);
            Setting.States.Add(state4);
        }

        // Apply runs after the handlers are attached and Setting is filled, and it reads all four
        // states.
        Apply();


        GlobalProperties.GameController.SetGlobalUI();
        Save();
    }

    private void CarKeyInteractionManager_OnAnimationComplete()
    {
        // The room setting is saved first; the full game save below depends on the global "*"
        // cut-scene state.
        Setting.States.Where(c => c.Id == 4).First().IsChanged = true;
        Save();
        try {
            var r = GlobalProperties.GameController.FindRoomSetting("*");
            // SaveGame runs only while the cut-scene state is unchanged. A missing "*" setting or
            // state throws into the outer catch, which ignores it.
            if (!r.States.Where(c => c.Id == (int)MasterRoomSetting.State.E1_IsPlay03_CutSceneFinished).First().IsChanged) {
                try {
                    GlobalProperties.GameController.SaveGame();

                }
                catch
                {
                    //save error in puzzle
                }
            }
        } catch
        {

        }
       
    }

    private void ToolboxPickUp_IsDone()
    {
        // The count check only guards against an empty list; First still throws if state 3 is
        // absent.
        if(Setting.States.Count > 0)
        {
            Setting.States.Where(c => c.Id == 3).First().IsChanged = true;
            Save();
        }
    }

    private void OnDestroy()
    {
        try
        {
            // The UseItem references were local to Start, so they are looked up again to
            // unsubscribe.
            UseItem[] useItems = car.GetComponents<UseItem>();
            UseItem hose = useItems.Where(c => c.itemSerial == "E1R6Hose").FirstOrDefault();
            UseItem gasCan = useItems.Where(c => c.itemSerial == "E1R4GasCan").FirstOrDefault();
            hose.OnAfterItemUsed -= UseHose_IsDone;
            gasCan.OnAfterItemUsed -= UseCan_IsDone;
            carKeyInteractionManager.OnAnimationComplete -= CarKeyInteractionManager_OnAnimationComplete;
            if (toolboxPickUp != null) toolboxPickUp.OnPickedUp -= ToolboxPickUp_IsDone;
        }
        catch
        {

        }
    }

    private void UseCan_IsDone()
    {
        Setting.States.Where(c => c.Id == 2).First().IsChanged = true;

        RoomSetting r = GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*").First();
        // Global "*" state 1 is what E1_R4_UseGasCan reads in Start to decide that the can is
        // filled and can be used on the generator.
        r.States.Where(c => c.Id == 1).First().IsChanged = true;
        // The global setting is saved on its own, because Save stores only R3's Setting.
        GlobalProperties.GameController.SaveRoomSetting(r);

        Save();

        try {
            var rr = GlobalProperties.GameController.FindRoomSetting("*");
            if (!rr.States.Where(c => c.Id == (int)MasterRoomSetting.State.E1_IsPlay03_CutSceneFinished).First().IsChanged) {
                try {
                    GlobalProperties.GameController.SaveGame();
                }
                catch
                {
                    //save error in puzzle
                }
            }
        } catch
        {

        }
     
    }

    private void UseHose_IsDone()
    {
        // Marks the hose as used on the car.
        Setting.States.Where(c => c.Id == 1).First().IsChanged = true;
        Save();
    }

   

    public void Apply()
    {
        UseItem[] useItems = car.GetComponents<UseItem>();
        UseItem hose = useItems.Where(c => c.itemSerial == "E1R6Hose").FirstOrDefault();
        UseItem gasCan = useItems.Where(c => c.itemSerial == "E1R4GasCan").FirstOrDefault();

        foreach (RoomState s in Setting.States)
        {
            if (s.Id == 1)
            {
                if (s.IsChanged)
                {
                    // The hose use is reset, then marked satisfied, and the car manager is told
                    // the hose step is done. The hose model is shown at a scale of 11.38035.
                    hose.Reset();
                    hose.IsSatisfied = true;

                    carInteractionManager.isUseHoseSatisfied = true;
                    car_hose.transform.localScale = new Vector3(11.38035f, 11.38035f, 11.38035f);
                }
                else
                {
                    hose.Reset();
                    // Until the hose is in place, the gas can cannot be used on the car.
                    gasCan.IsEnabled = false;
                    if (car_hose != null)
                    {
                        car_hose.transform.localScale = Vector3.zero;
                    }
                }
            }
            else if (s.Id == 2)
            {
                if (s.IsChanged)
                {
                    gasCan.IsSatisfied = true;


                    // Both car manager flags are set, so the can step counts as done and the can
                    // counts as full.
                    carInteractionManager.isUseCanSatisfied = true;
                    carInteractionManager.canIsFullTriggered = true;

                }
                else
                {
                    gasCan.Reset();


                    carInteractionManager.canIsFullTriggered = false;

                }
            }

            else if (s.Id == 3)
            {
                if (s.IsChanged)
                {
                    // A picked-up toolbox is restored to the inventory; otherwise it stays placed
                    // in the room.
                    toolBoxItem.stateProperty = Item.ItemState.InInventory;


                }
                else
                {
                    toolBoxItem.stateProperty = Item.ItemState.InEnvironment;

                }
            }
            else if (s.Id == 4)
            {
                if (s.IsChanged)
                {
                    if (vanAnimated != null)
                    {
                        // The van is moved to the marker's world position and the trap door is
                        // enabled. If vanAnimated is null, neither happens.
                        vanAnimated.transform.position = vanFinalPositionMarker.transform.position;
                        trapDoorInteraction.IsEnabled = true;
                    }
                }
                else
                {
                    // The start position is applied as a local position, while the final position
                    // above comes from the marker's world position.
                    vanAnimated.transform.localPosition = vanStartPosition;
                    trapDoorInteraction.IsEnabled = false;
                }
            }
        }
    }

    public void Save()
    {
        GlobalProperties.GameController.SaveRoomSetting(Setting);
    }


}
