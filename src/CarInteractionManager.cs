/*
 * Drives a two-step refuelling puzzle on this object. Two UseItem components on the same object
 * are found by itemSerial, and their OnAfterItemUsed handlers mark room-3 states as changed and
 * set isUseHoseSatisfied and isUseCanSatisfied. Update polls those flags each frame: first it
 * shows the hose and hands control from the hose item to the can item, then, once both flags are
 * true and canIsFullTriggered is still false, it sets that latch and starts WaitForFilling. Clicks
 * on this object are recorded by ClickDetector_GameObjectClicked and consumed in OnTriggerStay2D,
 * which reacts according to how far the puzzle has progressed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CarInteractionManager : MonoBehaviour
{
    #region Variables
    UseItem useHose;
    UseItem useCan;
    public GameObject car_hose;
    public GameObject car_hose_can;
    /// <summary>
    /// Set when a click hits this object; stays true until one of the clearing branches in
    /// OnTriggerStay2D runs.
    /// </summary>
    bool clicked;
    /// <summary>
    /// Latches true when filling starts; Update then neither rescales the hose nor starts
    /// WaitForFilling again.
    /// </summary>
    internal bool canIsFullTriggered;

    /// <summary>
    /// Set by the item-used handlers; Update and OnTriggerStay2D branch on the combination of this
    /// flag and the next one.
    /// </summary>
    internal bool isUseCanSatisfied;
    internal bool isUseHoseSatisfied;
    #endregion

    #region Functions

    #region Events
    void Start()
    {
        // GlobalProperties.ClickDetector must exist before Start runs; the subscription is removed
        // in OnDestroy.
        GlobalProperties.ClickDetector.GameObjectClicked += ClickDetector_GameObjectClicked;

        var useItems = GetComponents<UseItem>();

        // hose
        useHose = useItems.Where(c => c.itemSerial == "E1R6Hose").FirstOrDefault();
        // can
        useCan = useItems.Where(c => c.itemSerial == "E1R4GasCan").FirstOrDefault();

        // Both UseItem components must be present: FirstOrDefault yields null when no serial
        // matches, and subscribing through a null reference throws.
        useHose.OnAfterItemUsed += UseHose_Satisfied;

        useCan.OnAfterItemUsed += UseCan_Satisfied;
    }

    private void UseCan_Satisfied()
    {
        // If the Room3_Setting object or its component is absent, nothing is recorded and the
        // satisfied flag stays false.
        var s = GameObject.Find("Room3_Setting");

        if (s != null)
        {
            var r3_s = s.GetComponent<Room3_Setting>();

            if (r3_s != null)
            {
                // First throws if no state with Id 2 exists. The can maps to room-3 state 2, and
                // the hose maps to state 1.
                r3_s.Setting.States.Where(c => c.Id == 2).First().IsChanged = true;

                isUseCanSatisfied = true;
                // Disabling the can keeps it from being used a second time.
                useCan.IsEnabled = false;
            }
        }

    }

    private void UseHose_Satisfied()
    {
        var s = GameObject.Find("Room3_Setting");

        if (s != null)
        {
            var r3_s = s.GetComponent<Room3_Setting>();

            if (r3_s != null)
            {
                // Tells the player the hose is in place and that a container is still needed.
                Show_NoGasCan();

                r3_s.Setting.States.Where(c => c.Id == 1).First().IsChanged = true;
                isUseHoseSatisfied = true;
                useHose.IsEnabled = false;
            }
        }
    }

    private void OnDestroy()
    {
        try
        {
            // Any exception while unsubscribing, such as a null item that Start never found, is
            // swallowed so that destruction continues.
            GlobalProperties.ClickDetector.GameObjectClicked -= ClickDetector_GameObjectClicked;
            useHose.OnAfterItemUsed -= UseHose_Satisfied;
            useCan.OnAfterItemUsed -= UseCan_Satisfied;
        }
        catch { }
    }

    private void ClickDetector_GameObjectClicked(List<ClickData> clickData, Vector2 worldClickPosition)
    {
        // Matches by instance ID, so the click counts only when this exact GameObject is among the
        // hit objects.
        var itemData = clickData.Where(c => c.itemObject.GetInstanceID() == gameObject.GetInstanceID()).FirstOrDefault();

        if (itemData != null)
        {
            clicked = true;
        }
    }

    void Update()
    {
        // Re-fetches both UseItem components each frame by serial, replacing the references
        // captured in Start.
        var useItems = GetComponents<UseItem>();
        // hose
        useHose = useItems.Where(c => c.itemSerial == "E1R6Hose").FirstOrDefault();
        // can
        useCan = useItems.Where(c => c.itemSerial == "E1R4GasCan").FirstOrDefault();

        // if we use the hose
        if (isUseHoseSatisfied && !canIsFullTriggered && car_hose.transform.localScale == Vector3.zero)
        {
            // The hose is hidden at scale zero. This restores it to a uniform scale of 11.38035
            // and runs only while it is still zero, so the item swap below happens once.
            car_hose.transform.localScale = new Vector3(11.38035f, 11.38035f, 11.38035f);

            useHose.IsEnabled = false;
            useCan.IsEnabled = true;
        }

        // if both items is satisfied
        if (!canIsFullTriggered &&
            isUseHoseSatisfied &&
            isUseCanSatisfied)
        {
            // Set before StartCoroutine so that the next frame cannot start a second filling
            // coroutine.
            canIsFullTriggered = true;
            StartCoroutine(WaitForFilling());
        }
    }

    IEnumerator WaitForFilling()
    {
        // Input stays locked across both waits, three seconds in total, and is released at the
        // end.
        GlobalProperties.GameController.isInputLocked = true;

        // Swaps the visible object: the hose is hidden and the hose-with-can is shown while
        // pouring, then they are swapped back after the pickup animation.
        car_hose.transform.localScale = Vector3.zero;
        car_hose_can.transform.localScale = new Vector3(11.38035f, 11.38035f, 11.38035f);

        GlobalProperties.AudioManager.Play("FX_PouringGas", false);

        yield return new WaitForSeconds(2);

        GlobalProperties.AudioManager.Stop("FX_PouringGas");
        GlobalProperties.Agent.PlayAnimation_PickUp_Sit();
        yield return new WaitForSeconds(1);

        GlobalProperties.AudioManager.Play("FX_GasCan", false);

        car_hose_can.transform.localScale = Vector3.zero;
        car_hose.transform.localScale = new Vector3(11.38035f, 11.38035f, 11.38035f);

        // Marks state 1 of the global "*" room setting. FirstOrDefault returns null if either
        // lookup finds nothing, so both entries must exist.
        var globalSetting = GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*").FirstOrDefault();
        // unlock gasoline_can_filled
        globalSetting.States.Where(c => c.Id == 1).FirstOrDefault().IsChanged = true;

        GlobalProperties.GameController.isInputLocked = false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Acts only while a pending click is set and the agent stays inside this trigger.
        if (!clicked) return;

        // This is the idle path: no interaction is in progress on either item, no item is held,
        // and the agent is stopped. Here only the hose-done, can-pending case shows a dialog, and
        // the click is then cleared in every sub-case.
        if (!useHose.interactionStarted &&
                !useCan.interactionStarted &&
                GlobalProperties.UsingSlot.item == null &&
                GlobalProperties.Agent.state == NavAgent.AgentState.Stopped)
        {
            if (!isUseHoseSatisfied && !isUseCanSatisfied)
            {
            }
            else if (isUseHoseSatisfied && !isUseCanSatisfied)
            {
                Show_NoGasCan();
            }
            else if (isUseHoseSatisfied && isUseCanSatisfied)
            {
            }
            clicked = false;
        }
        else if (isUseHoseSatisfied && !isUseCanSatisfied)
        {
            // If the idle conditions fail after the hose is used, the can item is re-enabled.
            // clicked stays set, so the check repeats on the next physics step.
            useCan.IsEnabled = true;
        }
        else if (isUseHoseSatisfied && isUseCanSatisfied)
        {
            // Both items are done but the idle conditions failed, so the full-container message is
            // shown and the click is cleared.
            Show_GasCanIsFull();
            clicked = false;
        }
    }

    private void Show_GasCanIsFull()
    {
        GameController.Dialog d1 = new GameController.Dialog()
        {
            Index = 0,
            FaText = ArabicFixerTool.FixLine("گالن پر شده!"),
            EnText = "The gas container is full!",
            Time = 3f,
            characterSerial = "EL"
        };

        GlobalProperties.GameController.ShowSubTitle(true, d1);
    }

    void Show_NoGasCan()
    {
        // Two subtitle lines, with Index 0 and 1 and three seconds each, are passed together to
        // ShowSubTitle.
        GameController.Dialog d1 = new GameController.Dialog()
        {
            Index = 0,
            FaText = ArabicFixerTool.FixLine("شلنگ رو داخل باک گذاشتم."),
            EnText = "I put the hose inside the fuel tank.",
            Time = 3f,
            characterSerial = "EL"
        };

        GameController.Dialog d2 = new GameController.Dialog()
        {
            Index = 1,
            FaText = ArabicFixerTool.FixLine("بايد يه ظرف واسه بنزين پيدا کنم!"),
            EnText = "I should find a gas container.",
            Time = 3f,
            characterSerial = "EL"
        };

        GlobalProperties.GameController.ShowSubTitle(true, d1, d2);
    }

    void Show_CarInfo()
    {

    }
    #endregion

    #endregion    
}
