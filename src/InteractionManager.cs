/*
 * Polls KeypadButton's static accessGranted flag every frame; once it is set, enables the door
 * interaction and disables the crowbar and keypad interactions on the GameObject named Door.
 */
using UnityEngine;

public class InteractionManager : MonoBehaviour {

    DoorInteraction doorInteraction;
    UseCrowbarOnDoor useCrowbar;

    bool doorInteractionEnabled;
    bool useCrowbarEnabled;

    // Start is called before the first frame update
    void Start () {
        doorInteraction = GetComponent<DoorInteraction> ();
        useCrowbar = GetComponent<UseCrowbarOnDoor> ();
    }

    // Update is called once per frame
    void Update () {
        if (KeypadButton.accessGranted) {
            // While the flag is set, the components are looked up again on Door every frame, and
            // these locals hide the fields filled in Start.
            GameObject doorObject = GameObject.Find ("Door");
            DoorInteraction doorInteraction = doorObject.GetComponent<DoorInteraction> ();
            UseCrowbarOnDoor useCrowbar = doorObject.GetComponent<UseCrowbarOnDoor> ();
            UseKeypad useKeypad = doorObject.GetComponent<UseKeypad> ();

            doorInteraction.IsEnabled = true;
            useCrowbar.IsEnabled = false;
            useKeypad.IsEnabled = false;
        }
    }
}
