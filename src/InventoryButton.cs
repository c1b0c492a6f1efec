/*
 * Toggles the inventory window from a UI button. OnClick asks the InventoryManager on the object
 * named "Inventory" whether its window is open, then calls OpenInventory or CloseInventory; each
 * of these also swaps the button sprite and resizes the button. Hide and Show zero and restore the
 * button and background scales stored by SetScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryButton : MonoBehaviour
{
    public Sprite beforeOpen;
    public Sprite afterOpen;
    public GameObject background;
    /// <summary>
    /// Static, so one value is shared by every InventoryButton, and the last SetScale call sets it
    /// for all of them.
    /// </summary>
    internal static Vector3 scale;
    internal Vector3 backgroundScale;

    public void SetScale(Vector3 mainScale, Vector3 iconScale)
    {
        backgroundScale = mainScale;
        scale = iconScale;
    }

    // Use this for initialization
    private void Start()
    {
    }

    public void Hide()
    {
        // Hiding zeroes the scale instead of deactivating the objects, so both stay active in the
        // scene.
        transform.localScale = Vector3.zero;
        background.transform.localScale = Vector3.zero;
    }

    public void Show()
    {
        transform.localScale = scale;
        background.transform.localScale = backgroundScale;
    }

    public void OnClick()
    {
        var obj = GameObject.Find("Inventory");
        var mgr = obj.GetComponent<InventoryManager>();
        if (!mgr.IsWindowOpen())
        {
            OpenInventory();
        }
        else
        {
            CloseInventory();
        }
    }

    public void OpenInventory()
    {
        var obj = GameObject.Find("Inventory");
        var mgr = obj.GetComponent<InventoryManager>();
        mgr.OpenWindow();
        GlobalProperties.AudioManager.Play("FX_OpenInventory", false);
        GetComponent<Image>().sprite = afterOpen;
        // This fixed open-state size replaces whatever scale Show applied earlier.
        transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
    }

    public void CloseInventory()
    {
        var obj = GameObject.Find("Inventory");
        var mgr = obj.GetComponent<InventoryManager>();
        mgr.CloseWindow();
        Show();
        GetComponent<Image>().sprite = beforeOpen;
        // Show runs first, but this fixed scale then overwrites the icon scale it set, so only the
        // background scale from Show stays in effect.
        transform.localScale = new Vector3(1.200049f, 1.200049f, 1.200049f);
    }
}
