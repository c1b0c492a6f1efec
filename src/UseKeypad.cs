/*
 * A UseItem for the keypad puzzle that relays the AccessGranted event of each KeypadButton under
 * KeypadContainer/Keypad/Buttons as its own AccessGranted event. Satisfaction follows the static
 * KeypadButton.accessGranted flag: BeforeInteraction skips the base step once access is granted,
 * and OnSatisfied and AfterInteraction set IsSatisfied from that flag. After an interaction the
 * container is shown, global state 9 is marked and input is locked. On success, Show hides the
 * keypad a second later and unlocks input, and the item disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UseKeypad : UseItem
{
    public delegate void AccessGrantedHandler();
    public event AccessGrantedHandler AccessGranted;
    public KeypadButton[] buttons;

    protected virtual void OnAccessGranted()
    {
        if (AccessGranted != null)
        {
            AccessGranted();
        }
    }

    public override void OnStart()
    {
        // GameObject.Find returns only active objects, so KeypadContainer must be active when
        // OnStart runs.
        buttons = GameObject.Find("KeypadContainer").transform.Find("Keypad").gameObject.transform.Find("Buttons").GetComponentsInChildren<KeypadButton>();

        foreach (var b in buttons)
        {
            b.AccessGranted += Button_AccessGranted;
        }
    }

    private void Button_AccessGranted()
    {
        OnAccessGranted();
    }

    protected override void OnDestroyObject()
    {
        base.OnDestroyObject();

        try
        {
            // Looks the buttons up again; any failure, such as the container already being
            // destroyed, is swallowed.
            buttons = GameObject.Find("KeypadContainer").transform.Find("Keypad").gameObject.transform.Find("Buttons").GetComponentsInChildren<KeypadButton>();

            foreach (var b in buttons)
            {
                b.AccessGranted -= Button_AccessGranted;
            }
        }
        catch { }
    }

    public override void BeforeInteraction()
    {
        // Once access is granted, the base interaction is not started again.
        if (KeypadButton.accessGranted) return;

        base.BeforeInteraction();
    }

    protected override void OnSatisfied()
    {
        base.OnSatisfied();

        // IsSatisfied is overwritten from the static flag after the base logic runs.
        if (KeypadButton.accessGranted)
        {
            IsSatisfied = true;
        }
        else
        {
            IsSatisfied = false;
        }
    }

    public override void AfterInteraction()
    {
        base.AfterInteraction();

        GameObject keypadContainer = GameObject.Find("KeypadContainer");
        // Scale 1 shows the keypad container; Show sets it back to zero.
        keypadContainer.transform.localScale = new Vector3(1, 1, 1);

        // First throws if the global "*" setting or its state 9 is missing.
        GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*").First().States.Where(c => c.Id == 9).First().IsChanged = true;

        GlobalProperties.GameController.isInputLocked = true;

        if (KeypadButton.accessGranted)
        {
            StartCoroutine(Show());

            IsSatisfied = true;
            // Disabling the item prevents further keypad interactions after success.
            this.IsEnabled = false;
        }
        else
        {
            IsSatisfied = false;
        }
    }

    IEnumerator Show()
    {
        yield return new WaitForSeconds(1);

        GameObject keypadContainer = GameObject.Find("KeypadContainer");
        keypadContainer.transform.localScale = Vector3.zero;
        // Resets the interactionStarted flag inherited from UseItem once the keypad is hidden.
        this.interactionStarted = false;

        GlobalProperties.GameController.isInputLocked = false;
    }
}
