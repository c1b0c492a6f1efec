/*
 * Keeps the list of items the player carries and mirrors it onto nine tile objects. Items are
 * matched by serial: AddItem looks up the ItemInstance asset with that serial in inventoryItems
 * and appends it once, and the removal methods drop it from items and clear ItemSlot references
 * holding it. Every change calls RenderInventory, which rebuilds the tile sprites from the first
 * nine entries. The window opens and closes by scaling this object between the scale captured in
 * Start and zero, and IsWindowOpen reads that same scale, so the window state lives only in the
 * transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class InventoryManager : MonoBehaviour
{
    public GameObject usingSlot, inventoryBackground;

    [Space] private Vector3 defaultScale;

    public GameObject InventoryLeftSidePanel, InventoryRightSidePanel;
    public GameObject[] tileImages;
    /// <summary>
    /// Catalogue of every known inventory asset; AddItem only accepts serials found here.
    /// </summary>
    public ItemInstance[] inventoryItems;
    /// <summary>
    /// Carried items in pickup order; entry i is drawn on tileImages[i] by RenderInventory.
    /// </summary>
    public List<ItemInstance> items = new List<ItemInstance>();

    public void AddItem(Item item)
    {
        try
        {
            // A serial already carried is ignored. Any exception from the query also aborts the
            // add, for example a null entry in items making c.serial throw.
            if (items.Where(c => c.serial == item.serial).Count() > 0)
                return;
        }
        catch
        {
            return;
        }

        // Setting the state hides the scene object (see Item.stateProperty), and this happens
        // before and regardless of the catalogue lookup below.
        item.stateProperty = Item.ItemState.InInventory;
        var data = inventoryItems.Where(c => c.serial == item.serial).FirstOrDefault();

        if (data != null)
        {
            items.Add(data);
            RenderInventory();
        }
    }

    /// <summary>
    /// Unlike the Item overload, this one changes no scene object's state; it only updates the list
    /// and the tiles.
    /// </summary>
    public void AddItem(string serial)
    {
        try
        {
            if (items.Where(c => c.serial == serial).Count() > 0)
                return;
        }
        catch
        {
            return;
        }

        var item = inventoryItems.Where(c => c.serial == serial).FirstOrDefault();

        if (item != null)
        {
            var data = inventoryItems.Where(c => c.serial == item.serial).FirstOrDefault();

            if (data != null)
            {
                items.Add(data);
                RenderInventory();
            }
        }
    }

    /// <summary>
    /// Sends a carried item back to the world. It needs both a list entry and a scene Item with the
    /// same serial; if either is missing, nothing changes. The first scene object found with that
    /// serial gets its state restored.
    /// </summary>
    public void PushBack(Item item)
    {
        var data = items.Where(c => c.serial == item.serial).FirstOrDefault();
        if (data == null)
            return;
        if (items.Where(c => c.serial == item.serial).Count() > 0)
        {
            // FindObjectsOfType skips inactive objects, but a carried Item is hidden only by a
            // zero scale, so it is still found here.
            var allItems = FindObjectsOfType<Item>();
            if (allItems != null)
            {
                var itemObj = allItems.Where(c => c.serial == item.serial).FirstOrDefault();
                if (itemObj != null)
                {
                    items.Remove(data);
                    itemObj.stateProperty = Item.ItemState.InEnvironment;
                    RenderInventory();
                }
            }
        }
    }

    /// <summary>
    /// Removes the first entry with the serial, clears the using slot only when its ItemSlot holds
    /// that serial, then nulls every child slot still pointing at it.
    /// </summary>
    public void RemoveItem(Item item)
    {
        var data = items.Where(c => c.serial == item.serial).FirstOrDefault();
        if (data != null)
        {
            items.Remove(data);
            RenderInventory();

            var usingInventory = usingSlot.GetComponent<ItemSlot>();
            if (usingInventory != null)
                if (usingInventory.item != null)
                    if (usingInventory.item.serial == item.serial)
                        usingSlot.GetComponent<UsingSlot>().Clear();

            var inventorySlots = GetComponentsInChildren<ItemSlot>();
            var removeData = new List<ItemSlot>();
            removeData.AddRange(inventorySlots);

            foreach (var i in removeData)
                if (i.item != null)
                    if (i.item.serial == item.serial)
                        i.item = null;
        }
    }

    /// <summary>
    /// The items list is copied so it can be looped over while it is changed. RemoveAll by serial
    /// also drops duplicates. Unlike RemoveItem, the using slot is cleared whether or not it held
    /// one of these items.
    /// </summary>
    public void RemoveAllItem()
    {
        var rmItem = new List<ItemInstance>();
        rmItem.AddRange(items);

        for (var i = 0; i < rmItem.Count; i++)
        {
            var removed = rmItem[i];
            items.RemoveAll(c => c.serial == removed.serial);
        }

        RenderInventory();

        usingSlot.GetComponent<UsingSlot>().Clear();

        var inventorySlots = GetComponentsInChildren<ItemSlot>();
        var removeData = new List<ItemSlot>();
        removeData.AddRange(inventorySlots);

        foreach (var i in removeData)
            i.item = null;
    }

    public void RemoveItem(string serial)
    {
        var data = items.Where(c => c.serial == serial).FirstOrDefault();
        if (data != null)
        {
            items.Remove(data);
            RenderInventory();

            var usingInventory = usingSlot.GetComponent<ItemSlot>();
            if (usingInventory != null)
                if (usingInventory.item != null)
                    if (usingInventory.item.serial == serial)
                        usingSlot.GetComponent<UsingSlot>().Clear();

            var inventorySlots = GetComponentsInChildren<ItemSlot>();
            var removeData = new List<ItemSlot>();
            removeData.AddRange(inventorySlots);

            foreach (var i in removeData)
                if (i.item != null)
                    if (i.item.serial == serial)
                        i.item = null;
        }
    }

    /// <summary>
    /// The first pass clears every tile image and hides its child; the second nulls every slot's
    /// item. Then tile i is filled only while i &lt; items.Count. For example, with 3 items, tiles
    /// 0 to 2 get a sprite and slot item and tiles 3 to 8 stay hidden; entries past the ninth are
    /// not drawn. Each tile needs a first child with an Image.
    /// </summary>
    public void RenderInventory()
    {
        foreach (var tile in tileImages)
        {
            var imageObj = tile.transform.GetChild(0).gameObject;
            var image = imageObj.GetComponent<Image>();
            image.sprite = null;
            imageObj.SetActive(false);
        }

        foreach (var tile in tileImages) tile.GetComponent<ItemSlot>().item = null;

        for (var i = 0; i < 9; i++)
        {
            if (items.Count - 1 >= i)
            {
                var itemSlot = tileImages[i].GetComponent<ItemSlot>();
                itemSlot.item = items[i];
                var imageObj = tileImages[i].transform.GetChild(0).gameObject;
                var image = imageObj.GetComponent<Image>();
                // The sprite was cleared in the first loop, so this condition holds on every pass
                // here.
                if (image.sprite == null)
                {
                    image.sprite = items[i].image;
                    imageObj.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Runs in the editor when the component loads or its inspector values change. It rebuilds
    /// tileImages from the first nine children and links each child's ItemSlot to the object tagged
    /// "UsingSlot", so this object is expected to have at least nine children.
    /// </summary>
    private void OnValidate()
    {
        tileImages = new GameObject[9];
        usingSlot = GameObject.FindWithTag("UsingSlot");
        for (var i = 0; i < 9; i++)
        {
            var obj = transform.GetChild(i);
            if (obj != null)
            {
                tileImages[i] = obj.gameObject;
                var itemSlot = obj.GetComponent<ItemSlot>();
                if (itemSlot != null)
                    if (usingSlot != null)
                        itemSlot.usingSlot = usingSlot.GetComponent<ItemSlot>();
                obj.gameObject.SetActive(true);
                tileImages[i] = obj.gameObject;
            }
        }
    }

    /// <summary>
    /// Rendering happens before scaling up, so the window opens showing the current items. Game
    /// input is locked while it is open. The left panel is shown only when a background is
    /// assigned, but the right panel is always shown.
    /// </summary>
    public void OpenWindow()
    {
        RenderInventory();
        transform.localScale = defaultScale;
        GlobalProperties.GameController.isInputLocked = true;
        if (inventoryBackground != null)
        {
            inventoryBackground.SetActive(true);
            InventoryLeftSidePanel.SetActive(true);
        }

        InventoryRightSidePanel.SetActive(true);
    }

    /// <summary>
    /// Returns true only if the window was open, meaning a non-zero scale. A second call does
    /// nothing and returns false, so input is not unlocked again. The panels are hidden only when a
    /// background is assigned.
    /// </summary>
    public bool CloseWindow()
    {
        if (transform.localScale != Vector3.zero)
        {
            transform.localScale = Vector3.zero;
            GlobalProperties.GameController.isInputLocked = false;
            if (inventoryBackground != null)
            {
                inventoryBackground.SetActive(false);
                InventoryLeftSidePanel.SetActive(false);
                InventoryRightSidePanel.SetActive(false);
            }

            return true;
        }

        return false;
    }

    public bool IsWindowOpen()
    {
        return transform.localScale != Vector3.zero;
    }

    /// <summary>
    /// The scale set in the editor is captured as the open size before closing, so the inventory
    /// starts hidden. Calling OpenWindow before Start would apply a zero defaultScale.
    /// </summary>
    private void Start()
    {
        defaultScale = transform.localScale;
        CloseWindow();
    }
}
