/*
 * On click, closes the inventory window if it is open and sets the inventory button's scale back
 * to InventoryButton.scale.
 */
using UnityEngine;

public class InventoryBackground : MonoBehaviour
{
    public void ClickEvent()
    {
        if (GlobalProperties.Inventory.IsWindowOpen())
        {
            GlobalProperties.InventoryButton.CloseInventory();
            GlobalProperties.InventoryButton.transform.localScale = InventoryButton.scale;
        }
    }
}
