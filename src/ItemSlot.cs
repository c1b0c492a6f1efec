/*
 * Inventory slot that hands its item to a linked using slot. UseItem and AddItem look the item up
 * in the global inventory by serial, pass the match to the using slot's UsingSlot component and
 * show the item's sprite in that slot's first child Image, then the inventory is closed.
 * RemoveItem empties this slot's own image. Hide collapses the slot to zero scale and Show
 * restores the scale given to SetScale.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ItemSlot : MonoBehaviour
{
    public ItemInstance item;
    public ItemSlot usingSlot;
    /// <summary>
    /// Scale restored by Show; it stays Vector3.zero until SetScale runs, so calling Show before
    /// that keeps the slot collapsed.
    /// </summary>
    private Vector3 scale;

    public ItemSlot()
    {

    }

    public void SetScale(Vector3 defaultScale)
    {
        scale = defaultScale;
    }


    // Start is called before the first frame update
    void Start()
    {
    }

    public void AddItem(ItemInstance item)
    {
        var itemToAdd = GlobalProperties
            .Inventory
            .inventoryItems
            .Where(c => c.serial == item.serial)
            .FirstOrDefault();

        // No inventory entry with the same serial means nothing is handed over and no image
        // changes.
        if (itemToAdd == null)
        {
            return;
        }

        if (usingSlot != null)
        {
            usingSlot
                .gameObject
                .GetComponent<UsingSlot>()
                .AddItem(itemToAdd);


            var imageComponent = usingSlot
                .transform.GetChild(0)
                .GetComponent<Image>();
            // The sprite comes from the argument, while the using slot receives the inventory's
            // matching instance.
            imageComponent.sprite = item.image;
            imageComponent.gameObject.SetActive(true);
        }
    }

    public void RemoveItem()
    {
        var imageComponent = transform
            .GetChild(0)
            .GetComponent<Image>();
        imageComponent.sprite = null;
        imageComponent.gameObject.SetActive(false);
        // Dropping the reference makes OnMouseDown ignore later clicks on the emptied slot.
        item = null;
    }

    internal void Hide()
    {
        transform.localScale = Vector3.zero;
    }

    internal void Show()
    {
        transform.localScale = scale;
    }

    public void UseItem()
    {
        if (item != null)
        {
            var itemToAdd = GlobalProperties
                .Inventory
                .inventoryItems
                .Where(c => c.serial == item.serial)
                .FirstOrDefault();
            AddItem(itemToAdd);
            GlobalProperties.InventoryButton.CloseInventory();
        }
    }

    private void OnMouseDown()
    {
        // A slot whose usingSlot is itself ignores clicks, so clicking the using slot does not
        // feed its item back into itself.
        if (item != null && GetInstanceID() != usingSlot.GetInstanceID())
        {
            UseItem();
        }
    }
}
