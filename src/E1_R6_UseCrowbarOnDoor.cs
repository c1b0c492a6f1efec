/*
 * Uses the crowbar on the R6 door. It plays a sound before the interaction when a PlaySound
 * component exists. Afterwards it shows an "It's open" subtitle, enables the door's
 * DoorInteraction and disables every UseItem on the object, this one included. The base handler
 * runs last. R1_R6_RoomSetting listens to IsDone to record that the door is open.
 */
using UnityEngine;

public class E1_R6_UseCrowbarOnDoor : UseItem
{
    public override void BeforeInteraction()
    {
        base.BeforeInteraction();

        PlaySound ps = GetComponent<PlaySound>();

        if(ps != null)
        {
            ps.Play(0, 0.4f);
        }
    }

    public override void AfterInteraction()
    {
        GameController.Dialog dialog = new GameController.Dialog
        {
            Index = 0,
            FaText = ArabicFixerTool.FixLine("باز شد!"),
            EnText = "It's open.",
            Time = 3,
            characterSerial = "EL"
        };
        GlobalProperties.GameController.ShowSubTitle(true, new GameController.Dialog[] { dialog });

        DoorInteraction doorInteraction = GetComponent<DoorInteraction>();
        E1_R6_LeftDoorControl doorControl = GetComponent<E1_R6_LeftDoorControl>();

        doorInteraction.IsEnabled = true;
        doorControl.IsEnabled = false;

        // E1_R6_LeftDoorControl derives from UseItem, so this loop disables it as well.
        UseItem[] useItems = GetComponents<UseItem>();

        for(int i = 0; i <  useItems.Length; i ++)
        {
            useItems[i].IsEnabled = false;
        }

        base.AfterInteraction();
    }
}
