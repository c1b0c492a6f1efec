/*
 * Drives a four-symbol keypad. Each button's Tap appends a symbol taken from its GameObject name
 * to the LED text; at four symbols CheckIfPasswordIsOK compares the entry with a fixed code. A
 * match raises AccessGranted, sets the static accessGranted flag and hides the container after a
 * second; a mismatch shows ERR and clears the entry after a second. The static canTap and
 * accessGranted flags are shared by all buttons and read by other classes, and ResetKeyPad
 * restores them and the display.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class KeypadButton : MonoBehaviour {
    public delegate void AccessGrantedHandler ();
    public event AccessGrantedHandler AccessGranted;
    /// <summary>
    /// Set in OpenDoor, polled by InteractionManager and UseCrowbarOnDoor, cleared only by
    /// ResetKeyPad.
    /// </summary>
    public static bool accessGranted = false;
    /// <summary>
    /// False while a result is on show, so every button ignores taps; ShowError sets it back to
    /// true, while the success path leaves it false.
    /// </summary>
    public static bool canTap = true;
    protected virtual void OnAccessGranted () {
        if(AccessGranted != null) {
            AccessGranted();
        }
    }
    public static void ResetKeyPad () {
        accessGranted = false;
        // Lookups go by name from KeypadContainer; GameObject.Find sees only active objects, so
        // the container is hidden elsewhere by scale rather than deactivated.
        Transform keypad = GameObject.Find ("KeypadContainer").transform.Find ("Keypad");
        Transform _ERROR = keypad.transform.Find ("ERR");
        Transform _OPEN = keypad.transform.Find ("OPEN");
        _OPEN.gameObject.SetActive (false);
        _ERROR.gameObject.SetActive (false);
        Transform LED = keypad.transform.Find ("LED");
        LED.GetComponent<Text> ().text = string.Empty;
        canTap = true;
    }
    public void Tap () {
        if (!canTap) return;
        GlobalProperties.AudioManager.Play ("FX_Keypad_Button", false);
        Transform keypad = GameObject.Find ("KeypadContainer").transform.Find ("Keypad");
        Transform LED = keypad.transform.Find ("LED");
        Text ledScript = LED.GetComponent<Text> ();
        // The delete button clears the whole entry instead of a single symbol.
        if (gameObject.name == "Button DEL") {
            ledScript.text = string.Empty;
            return;
        }
        // The ninth character of the GameObject name is the key's symbol; a name shorter than nine
        // characters throws.
        string ind = gameObject.name.Substring (8, 1);
        // A full entry is cleared before the new symbol is added, so a fifth tap starts a fresh
        // entry.
        if (ledScript.text.Length == 4)
            ledScript.text = string.Empty;
        ledScript.text += ind;
        if (ledScript.text.Length == 4)
            CheckIfPasswordIsOK ();
    }
    private void CheckIfPasswordIsOK () {
        Transform keypad = GameObject.Find ("KeypadContainer").transform.Find ("Keypad");
        Transform LED = keypad.transform.Find ("LED");
        Text ledScript = LED.GetComponent<Text> ();
        Transform _ERROR = keypad.transform.Find ("ERR");
        Transform _OPEN = keypad.transform.Find ("OPEN");
        // On a match, OnAccessGranted fires before OpenDoor sets accessGranted, so AccessGranted
        // subscribers still read the static flag as false.
        if (ledScript.text == "4872") {
            canTap = false;
            _OPEN.gameObject.SetActive (true);
            _ERROR.gameObject.SetActive (false);

            GlobalProperties.AudioManager.Play ("FX_Keypad_Open", false);

            // raise event
            OnAccessGranted();

            StartCoroutine (OpenDoor ());
        } else {
            canTap = false;
            _ERROR.gameObject.SetActive (true);
            _OPEN.gameObject.SetActive (false);
            GlobalProperties.AudioManager.Play ("FX_Keypad_Fail", false);
            StartCoroutine (ShowError ());
        }
    }
    /// <summary>
    /// Runs up to its first yield as soon as it is started, so the LED text and accessGranted
    /// change in the same frame as the match; the container shrinks one second later.
    /// </summary>
    IEnumerator OpenDoor () {
        Transform keypad = GameObject.Find ("KeypadContainer").transform.Find ("Keypad");
        Transform LED = keypad.transform.Find ("LED");
        LED.GetComponent<Text> ().text = "OPEN";
        accessGranted = true;
        yield return new WaitForSeconds (1f);

        GameObject keypadContainer = GameObject.Find ("KeypadContainer");
        keypadContainer.transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// After one second, clears the entry, hides both indicators and re-enables taps.
    /// </summary>
    IEnumerator ShowError () {
        yield return new WaitForSeconds (1f);
        Transform keypad = GameObject.Find ("KeypadContainer").transform.Find ("Keypad");
        Transform LED = keypad.transform.Find ("LED");
        Text ledScript = LED.GetComponent<Text> ();
        Transform _ERROR = keypad.transform.Find ("ERR");
        Transform _OPEN = keypad.transform.Find ("OPEN");
        ledScript.text = string.Empty;
        _ERROR.gameObject.SetActive (false);
        _OPEN.gameObject.SetActive (false);
        canTap = true;
    }
    public void CloseKeypadContainer () {
        GameObject keypadContainer = GameObject.Find ("KeypadContainer");
        keypadContainer.transform.localScale = Vector3.zero;
    }
}
