/*
 * Controls the locked left door in R6. After the base interaction, it shows a "locked" subtitle
 * unless the crowbar is in the using slot. OnSatisfied clears IsSatisfied after the base handler,
 * so this control never stays satisfied.
 */
using UnityEngine;

public class E1_R6_LeftDoorControl : UseItem
{
    public override void Interact()
    {
        base.Interact();

        //Check dialog
        if (GlobalProperties.UsingSlot.item == null || GlobalProperties.UsingSlot.item.serial != "E1R1Crowbar")
        {
            GameController.Dialog dialog = new GameController.Dialog
            {
                Index = 0,
                FaText = ArabicFixerTool.FixLine("قفله! باز نمي شه!"),
                EnText = "It's locked. It won't budge.",
                Time = 3,
                characterSerial = "EL"
            };

            GlobalProperties.GameController.ShowSubTitle(true, new GameController.Dialog[] { dialog });

            return;
        }
    }

    protected override void OnSatisfied()
    {
        base.OnSatisfied();

        IsSatisfied = false;
    }
}
