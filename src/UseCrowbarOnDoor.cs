/*
 * Crowbar use on the door: plays a crank sound when the player is in place, then shows a
 * three-second subtitle saying the crowbar can't open it. OnSatisfied ties IsSatisfied to
 * KeypadButton's static accessGranted flag.
 */
using UnityEngine;

public class UseCrowbarOnDoor : UseItem
{
    public override void OnStart () {
    }

    public override void BeforeInteraction () {
        base.BeforeInteraction ();
        if (playerIsInPlace) {
            GlobalProperties.AudioManager.Play ("FX_CrowbarCrank", false);
        }
    }

    public override void AfterInteraction () {
        base.AfterInteraction ();

        // A single dialog at index 0 carrying both FaText and EnText, with character serial EL.
        GameController.Dialog dialogModel = new GameController.Dialog {
            Index = 0,
            FaText = ArabicFixerTool.FixLine("نمي تونم با ديلم بازش کنم!"),
            EnText = "I can't open it with crowbar!",
            Time = 3f,
            characterSerial = "EL"
        };
        GlobalProperties.GameController.ShowSubTitle (true, new GameController.Dialog[] {
            dialogModel
        });
    }

    protected override void OnSatisfied () {
        base.OnSatisfied ();

        // True once the keypad code has been accepted, and false otherwise, including after
        // ResetKeyPad.
        if (KeypadButton.accessGranted) {
            // combination is ok
            IsSatisfied = true;
        } else {
            IsSatisfied = false;
        }
    }
}
