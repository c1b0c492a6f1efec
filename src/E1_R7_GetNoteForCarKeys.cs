/*
 * Opens the laptop email screen after an item is used on this object. It scales LaptopEmailScreen
 * to full size and hides the inventory, slot and puzzle button. E1_R7_EmailHandler.BackButton
 * reverses these steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class E1_R7_GetNoteForCarKeys : MonoBehaviour
{    
    UseItem useItem;
    // Start is called before the first frame update
    void Start()
    {
        useItem = GetComponent<UseItem>();
        useItem.OnAfterItemUsed += UseItem_OnAfterItemUsed;
    }

    private void UseItem_OnAfterItemUsed()
    {
        // GameObject.Find works here only because the screen is hidden by zero scale, not
        // deactivated.
        GameObject laptopUI = GameObject.Find("LaptopEmailScreen");

        laptopUI.transform.localScale = new Vector3(1, 1, 1);
        GlobalProperties.InventoryButton.Hide();
        GlobalProperties.UsingSlot.Hide();
        GameGlobalProperties.HidePuzzleButton();
    }

    private void OnDestroy()
    {
        useItem.OnAfterItemUsed -= UseItem_OnAfterItemUsed;
    }
}
