/*
 * Each keypad button adds its digit to a shared LED text, and the fourth digit triggers a check
 * against a fixed code. The static canTap flag locks every button while a result is shown. A wrong
 * code shows ERR and unlocks after one second. A right one shows OPEN, sets accessGranted, then
 * raises AccessGranted on the finishing button and hides the keypad; taps stay locked until
 * ResetKeyPad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SafeKeypadButton : MonoBehaviour
{
    /// <summary>
    /// Static, so shared by all buttons: a check started by one button blocks taps on all the
    /// others.
    /// </summary>
    public static bool canTap = true;
    public static bool accessGranted = false;
    public delegate void AccessGrantedHandler();
    /// <summary>
    /// An instance event: only the button that typed the last digit raises it, which is why Safe
    /// subscribes to every button.
    /// </summary>
    public event AccessGrantedHandler AccessGranted;

    protected virtual void OnAccessGranted()
    {
        if (AccessGranted != null)
            AccessGranted();
    }

    /// <summary>
    /// Restores the idle keypad: clears accessGranted and the LED, hides OPEN and ERR, and unlocks
    /// taps.
    /// </summary>
    public static void ResetKeyPad()
    {
        accessGranted = false;

        Transform keypad = GameObject.Find("SafeKeypadContainer").transform.Find("Keypad");
        Transform err = keypad.transform.Find("ERR");
        Transform open = keypad.transform.Find("OPEN");
        open.gameObject.SetActive(false);
        err.gameObject.SetActive(false);
        Transform LED = keypad.transform.Find("LED");
        LED.GetComponent<Text>().text = string.Empty;
        canTap = true;
    }

    /// <summary>
    /// Shown and hidden by scale, so the container stays active and later GameObject.Find calls
    /// still locate it.
    /// </summary>
    public static void Show()
    {
        GameObject keypadContainer = GameObject.Find("SafeKeypadContainer");
        keypadContainer.transform.localScale = new Vector3(1, 1, 1);
    }
    public static void Hide()
    {
        GameObject keypadContainer = GameObject.Find("SafeKeypadContainer");
        keypadContainer.transform.localScale = Vector3.zero;
    }

    // This method is linked to keybutton via onclick event placed in Editor
    public void Tap()
    {
        if (canTap == false)
            return;


        GlobalProperties.AudioManager.Play("FX_Keypad_Button");

        Transform keypad = GameObject.Find("SafeKeypadContainer").transform.Find("Keypad");
        Transform LED = keypad.transform.Find("LED");
        Text ledScript = LED.GetComponent<Text>();
        // DEL returns before the digit is read from the name, so its name does not need to fit the
        // digit pattern.
        if (gameObject.name == "Button DEL")//Clear
        {
            ledScript.text = string.Empty;
            return;
        }
        //We know that buttons names are Button(0,...,9) so with this code we extract the number from name e.g. (Button) (4). Button2 = 2 
        var number = gameObject.name.Substring(8, 1);
        // In "Button (4)" the characters at 0 to 7 are "Button (", so index 8 gives "4"; a name
        // shorter than nine characters makes Substring throw. An LED that already holds four
        // characters is cleared before the new digit is added.
        if (ledScript.text.Length == 4)
            ledScript.text = string.Empty;
        ledScript.text = ledScript.text + number;
        if (ledScript.text.Length == 4)
            CheckIfPasswordIsOK();
    }

    private void CheckIfPasswordIsOK()
    {
        Transform keypad = GameObject.Find("SafeKeypadContainer").transform.Find("Keypad");
        Transform LED = keypad.transform.Find("LED");
        Text ledScript = LED.GetComponent<Text>();
        Transform err = keypad.transform.Find("ERR");
        Transform open = keypad.transform.Find("OPEN");

        // Both outcomes set canTap to false first, so no digit lands while OPEN or ERR is shown.
        if (ledScript.text == "2054")
        {
            canTap = false;
            open.gameObject.SetActive(true);
            err.gameObject.SetActive(false);
            GlobalProperties.AudioManager.Play("FX_Keypad_Open");
            StartCoroutine(OpenDoor());
        }
        else
        {
            canTap = false;
            err.gameObject.SetActive(true);
            open.gameObject.SetActive(false);
            GlobalProperties.AudioManager.Play("FX_Keypad_Fail");
            StartCoroutine(ShowError());
        }
    }

    /// <summary>
    /// Sets accessGranted at once but waits one second before raising the event and hiding the
    /// container; canTap stays false afterwards.
    /// </summary>
    IEnumerator OpenDoor()
    {
        Transform keypad = GameObject.Find("SafeKeypadContainer").transform.Find("Keypad");
        Transform LED = keypad.transform.Find("LED");
        Text ledScript = LED.GetComponent<Text>();
        ledScript.text = "OPEN"; ;
        accessGranted = true;

        yield return new WaitForSeconds(1f);

        GameObject keypadContainer = GameObject.Find("SafeKeypadContainer");
        OnAccessGranted();
        keypadContainer.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// After one second the LED is cleared, both labels are hidden and taps are unlocked, ready for
    /// a new attempt.
    /// </summary>
    IEnumerator ShowError()
    {
        yield return new WaitForSeconds(1f);

        Transform keypad = GameObject.Find("SafeKeypadContainer").transform.Find("Keypad");
        Transform LED = keypad.transform.Find("LED");
        Text ledScript = LED.GetComponent<Text>();
        Transform err = keypad.transform.Find("ERR");
        Transform open = keypad.transform.Find("OPEN");

        ledScript.text = string.Empty;
        err.gameObject.SetActive(false);
        open.gameObject.SetActive(false);
        canTap = true;
    }

    public void CloseKeypadContainer()
    {
        GameObject keypad = GameObject.Find("SafeKeypadContainer");
        keypad.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Every button hides the container on Start, so the keypad begins hidden however many buttons
    /// exist.
    /// </summary>
    void Start()
    {
        Hide();
    }


}
