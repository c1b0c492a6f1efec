/*
 * Controls a keycard door. While its DoorInteraction is disabled, a click on this object by a
 * player not holding the E1R7KeyCard item is remembered. Once the agent's collision trigger comes
 * within distance, the agent stops and a subtitle says a keycard is needed. Using the item through
 * the attached UseItem marks global state 8, enables the door and raises DisposalRoomOpened.
 * BeforeScreenClicked clears the pending click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;

public class E1_R2_DisposalRoomDoor : MonoBehaviour
{
    public delegate void DisposalRoomOpenedHandler();
    public event DisposalRoomOpenedHandler DisposalRoomOpened;

    #region Variables
    DoorInteraction doorInteraction;
    /// <summary>
    /// Largest distance between this door and the agent's collision trigger at which a pending
    /// click shows the keycard message.
    /// </summary>
    public float distance;

    /// <summary>
    /// Stays set across frames, so the message appears once the agent has walked close enough after
    /// clicking.
    /// </summary>
    bool clicked;
    #endregion

    #region Functions

    #region Events
    protected virtual void OnDisposalRoomOpened()
    {
        if (DisposalRoomOpened != null)
        {
            DisposalRoomOpened();
        }
    }

    void Start()
    {
        doorInteraction = GetComponent<DoorInteraction>();
        GlobalProperties.ClickDetector.BeforeScreenClicked += ClickDetector_BeforeScreenClicked;
        GlobalProperties.ClickDetector.GameObjectClicked += ClickDetector_GameObjectClicked;
        GetComponent<UseItem>().OnAfterItemUsed += E1_R2_DisposalRoomDoor_IsDone;
    }

    private void E1_R2_DisposalRoomDoor_IsDone()
    {
        // Writes state 8 of the global "*" setting, which E1_R2_RoomSetting.Apply reads to keep
        // the door enabled later. First throws if that state is missing.
        GlobalProperties.GameController.FindRoomSetting("*").States.Where(c => c.Id == 8).First().IsChanged = true;
        GetComponent<DoorInteraction>().IsEnabled = true;
        OnDisposalRoomOpened();
    }

    private void OnDestroy()
    {
        try
        {
            GlobalProperties.ClickDetector.BeforeScreenClicked -= ClickDetector_BeforeScreenClicked;
            GlobalProperties.ClickDetector.GameObjectClicked -= ClickDetector_GameObjectClicked;
            GetComponent<UseItem>().OnAfterItemUsed -= E1_R2_DisposalRoomDoor_IsDone;
        }
        catch { }
    }

    private void ClickDetector_GameObjectClicked(List<ClickData> clickData, Vector2 worldClickPosition)
    {
        var itemData = clickData.Where(c => c.itemObject.GetInstanceID() == gameObject.GetInstanceID()).FirstOrDefault();

        if (itemData != null)
        {
            // Holding the keycard leaves clicked false, so this click never shows the keycard
            // message.
            if (GlobalProperties.UsingSlot == null || GlobalProperties.UsingSlot.item == null || GlobalProperties.UsingSlot.item.serial != "E1R7KeyCard")
            {
                clicked = true;
            }
            else
            {
                clicked = false;
            }
        }
    }

    private void ClickDetector_BeforeScreenClicked(Vector2 clickPosition)
    {
        clicked = false;
    }

    void Update()
    {
        // The message can show only while the door is still disabled.
        if (clicked && Vector2.Distance(transform.position, GlobalProperties.Agent.collisionTrigger.transform.position) < distance && !doorInteraction.IsEnabled)
        {
            GlobalProperties.Agent.Stop();

            GameController.Dialog d1 = new GameController.Dialog()
            {
                Index = 0,
                FaText = ArabicFixerTool.FixLine("اين در فقط با کارت باز ميشه! بايد يه کارت همين دور و ورا باشه!"),
                EnText = "This door needs a keycard! Maybe there is one around here somewhere!",
                Time = 5f,
                characterSerial = "EL"
            };

            GlobalProperties.GameController.ShowSubTitle(true, d1);

            // Clearing the click makes the message appear once per click.
            clicked = false;
        }
    }

    #endregion

    #endregion
}
