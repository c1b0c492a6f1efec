/*
 * Handles the generator in R4, both when the gas can is used on it and when it is clicked. Start
 * reads global "*" state 1 to tell whether the can is filled, and enables the UseItem only then.
 * When the use completes, the handler sets global "*" state 2, shows the lights and smoke, swaps
 * the sounds and saves the game unless the cut-scene state is set. The ClickDetector handler only
 * records a click. Update then waits until the agent is in range and shows one subtitle, chosen by
 * the held item and by "*" state 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class E1_R4_UseGasCan : MonoBehaviour
{
    public GameObject lights;
    public Item gasCan;
    public ParticleSystem smoke;
    UseItem useItem;
    bool gasCanFilled;
    bool isClicked = false;

    void Start()
    {
        useItem = GetComponent<UseItem>();
        useItem.IsDone += UseItem_IsDone;
        GlobalProperties.ClickDetector.GameObjectClicked += ClickDetector_GameObjectClicked;

        // This value is read only once, in Start. If the "*" setting or its state 1 is missing,
        // FirstOrDefault returns null and the member access throws.
        gasCanFilled = GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*").FirstOrDefault()
            .States.Where(c => c.Id == 1).FirstOrDefault().IsChanged;

        // The gas can can only be used on the generator once it has been filled.
        useItem.IsEnabled = gasCanFilled;

    }

  


    private void UseItem_IsDone()
    {
        // Global "*" state 2 is what E1_R4_RoomSetting.Apply checks to show the lights and smoke
        // when the room is loaded later.
        GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*").FirstOrDefault()
            .States.Where(c => c.Id == 2).FirstOrDefault().IsChanged = true;
        lights.transform.localScale = new Vector3(1f, 1f, 1f);
        GlobalProperties.AudioManager.Stop("FX_PouringGas");
        GlobalProperties.AudioManager.Play("FX_PowerGenerator", false);
        smoke.transform.localScale = new Vector3(1f, 1f, 1f);

        try
        {
            var r = GlobalProperties.GameController.FindRoomSetting("*");
            // The full game is saved only while the cut-scene state is still unchanged. The catch
            // ignores any error, including a missing "*" setting or state.
            if (!r.States.Where(c => c.Id == (int)MasterRoomSetting.State.E1_IsPlay03_CutSceneFinished).First().IsChanged)
            {
                GlobalProperties.GameController.SaveGame();
            }
        }
        catch
        {
            //save error in puzzle
        }
    }

    void OnDestroy()
    {
        try
        {
            GlobalProperties.ClickDetector.GameObjectClicked -= ClickDetector_GameObjectClicked;
            useItem.IsDone -= UseItem_IsDone;
        }
        catch
        {

        }
    }

    private void ClickDetector_GameObjectClicked(List<ClickData> clickData, Vector2 worldClickPosition)
    {
        // True when any clicked object has this game object's instance ID. Every click event
        // overwrites the flag, so a click elsewhere clears it.
        isClicked = clickData.Where(c => c.itemObject.GetInstanceID() == this.gameObject.GetInstanceID()).Count() > 0;
    }

    void Update()
    {
		if (isClicked)
        {
			// Returning early leaves isClicked set, so the subtitle appears as soon as the agent's
			// trigger comes within useItem.distance.
			if (Vector2.Distance(transform.position, GlobalProperties.Agent.collisionTrigger.transform.position) > useItem.distance)
            {
                return;
            }
            var dialog = new GameController.Dialog();
            // If the held can is filled, the dialog keeps its default values.
            if (GlobalProperties.UsingSlot.item != null && GlobalProperties.UsingSlot.item.serial == "E1R4GasCan")
            {
                if (!gasCanFilled)
                {
                    dialog.Index = 0;
					dialog.FaText = ArabicFixerTool.FixLine("بنزين نداره! خاليه!");
					dialog.EnText = "There is no gas in it. It's empty!";
                    dialog.Time = 2;
                    dialog.characterSerial = "EL";
                    
                }
                else { 
                    //can pour the gas in the gas generator
                }
            }
            else
            {
                
                // When any other item or no item is held, the message reports on or off according
                // to global "*" state 2.
                var lightsOn = GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*").FirstOrDefault().States.Where(c => c.Id == 2).FirstOrDefault().IsChanged == true;
                if (!lightsOn)
                {
                    dialog.Index = 0;
					dialog.FaText = ArabicFixerTool.FixLine("خاموشه!");
					dialog.EnText = "It's turned off.";
                    dialog.Time = 2;


                }else
                {
                    dialog.Index = 0;
					dialog.FaText = ArabicFixerTool.FixLine("داره کار مي کنه!");
					dialog.EnText = "It's working.";
                    dialog.Time = 2;
                }
            }
			GlobalProperties.GameController.ShowSubTitle(true, new GameController.Dialog[]{ dialog });
            // Clearing the flag means each click shows its subtitle only once.
            isClicked = false;
        }
    }
}
