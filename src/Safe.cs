/*
 * Controls the safe: its open model, the key card and watch inside, and the link to the keypad.
 * Start caches the authored scales, hides the items and subscribes to every keypad button and to
 * the UseItem. Using the safe shows the keypad, and a correct code on any button calls OpenSafe.
 * OpenSafe shows the items, enables their pickups and raises AccessGranted for room code to
 * record. Objects are hidden by zero scale, so they stay active and GameObject.Find can still
 * locate them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Safe : MonoBehaviour
{
    private SafeKeypadButton[] safeKeyPadButtons;
    private UseItem useItem;
    public GameObject safeOpen;
    /// <summary>
    /// The authored scale of the open model, captured in Start; until then it holds Vector3.zero.
    /// </summary>
    private Vector3 safeOpenScale;

    public GameObject keyCard;
    public GameObject watch;
    private Vector3 keyCardScale;
    private Vector3 watchScale;

    public delegate void AccessGrantedHandler();
    public event AccessGrantedHandler AccessGranted;

    protected virtual void OnAccessGranted()
    {
        if (AccessGranted != null)
            AccessGranted();

    }

    // Use this for initialization
    void Start()
    {
        // Scales are read before anything is zeroed; reading them afterwards would store zero, and
        // the Show methods would then leave the items invisible.
        safeOpenScale = safeOpen.transform.localScale;
        safeOpen.transform.localScale = Vector3.zero;

        watchScale = watch.transform.localScale;
        keyCardScale = keyCard.transform.localScale;

        HideSafeItems();

        useItem = GetComponent<UseItem>();
        // GameObject.Find returns null when no active "SafeKeypadContainer" exists, and this line
        // then throws.
        safeKeyPadButtons = GameObject.Find("SafeKeypadContainer").GetComponentsInChildren<SafeKeypadButton>();
        foreach (var button in safeKeyPadButtons)
        {
            button.AccessGranted += Button_AccessGranted;
        }

        useItem.IsDone += UseItem_IsDone;
    }

    private void OnDestroy()
    {
        try
        {
            useItem.IsDone -= UseItem_IsDone;
            foreach (var button in safeKeyPadButtons)
            {
                button.AccessGranted -= Button_AccessGranted;
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// OpenSafe runs first, so the safe opens even if the lookup below fails. The game is saved
    /// only while the master cutscene flag is unset, and the empty catch drops errors such as a
    /// missing "*" setting or flag.
    /// </summary>
    private void Button_AccessGranted()
    {
        //enable key card and watch
        OpenSafe();
        try
        {
            var result = GlobalProperties.GameController.FindRoomSetting("*")
                .States
                .Where(c => c.Id == (int)MasterRoomSetting.State.E1_IsPlay03_CutSceneFinished)
                .First().IsChanged;

            if (result == false)
            {
                //Save if success and autosave is off
                GlobalProperties.GameController.SaveGame();
            }

        }
        catch { }
    }

    /// <summary>
    /// Finds "SafeOpen" by name on each call and disables the UseItem while the safe is open;
    /// CloseSafe re-enables it and turns the item pickups off again.
    /// </summary>
    public void OpenSafe()
    {
        Debug.Log("Open Safe");
        useItem.IsEnabled = false;
        safeOpen = GameObject.Find("SafeOpen");
        safeOpen.transform.localScale = safeOpenScale;

        ShowSafeItems();
        keyCard.GetComponent<Pickup>().isEnabled = true;
        watch.GetComponent<Pickup>().isEnabled = true;

        OnAccessGranted();
    }
    public void CloseSafe()
    {
        Debug.Log("Close Safe");
        useItem.IsEnabled = true;
        safeOpen = GameObject.Find("SafeOpen");
        safeOpen.transform.localScale = Vector3.zero;

        HideSafeItems();
        keyCard.GetComponent<Pickup>().isEnabled = false;
        watch.GetComponent<Pickup>().isEnabled = false;
    }

    /// <summary>
    /// Shows the keypad container and resets the UseItem for its next use.
    /// </summary>
    private void UseItem_IsDone()
    {
        SafeKeypadButton.Show();
        useItem.Reset();
    }

    /// <summary>
    /// The keyCard and watch fields are reassigned from GameObject.Find here and in the methods
    /// below, which replaces the Inspector references.
    /// </summary>
    public void HideSafeItems()
    {
        keyCard = GameObject.Find("KeyCard");
        keyCard.transform.localScale = Vector3.zero;
        watch = GameObject.Find("Watch");
        watch.transform.localScale = Vector3.zero;
    }

    public void HideKeyCard()
    {
        keyCard = GameObject.Find("KeyCard");
        keyCard.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Restores the scale cached in Start rather than a fixed size.
    /// </summary>
    public void ShowWatch()
    {
        watch = GameObject.Find("Watch");
        watch.transform.localScale = watchScale;
    }

    public void ShowKeyCard()
    {
        keyCard = GameObject.Find("KeyCard");
        keyCard.transform.localScale = keyCardScale;
    }

    public void ShowSafeItems()
    {
        keyCard = GameObject.Find("KeyCard");
        keyCard.transform.localScale = keyCardScale;
        watch = GameObject.Find("Watch");
        watch.transform.localScale = watchScale;
    }

    internal void HideWatch()
    {
        watch = GameObject.Find("Watch");
        watch.transform.localScale = Vector3.zero;
    }
}
