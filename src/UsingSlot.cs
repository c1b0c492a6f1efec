/*
 * Slot for the item in use, paired with an ItemSlot on the same object. AddItem stores the item on
 * that ItemSlot and raises UsingItem; a click while GameController's input is unlocked empties the
 * slot through ItemSlot.RemoveItem and raises ItemCleared. Show restores the scale captured in
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UsingSlot : MonoBehaviour
{
    public delegate void UsingItemHandler(ItemInstance item);
    public event UsingItemHandler UsingItem;
    protected virtual void OnUsingItem(ItemInstance item)
    {
        if (UsingItem != null)
        {
            UsingItem(item);
        }
    }

    public delegate void ItemClearedHandler();
    public event ItemClearedHandler ItemCleared;
    protected virtual void OnItemCleared()
    {
        if (ItemCleared != null)
        {
            ItemCleared();
        }
    }

    private GameController gameController;
    private Vector3 scale;

    public void Hide()
    {
        transform.localScale = Vector3.zero;
    }

    public void Show()
    {
        transform.localScale = scale;
    }

    void Start()
    {
        scale = transform.localScale;
        // GameController is found by object name, so a scene object with that name must exist
        // before clicks are handled.
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
    }

    public void AddItem(ItemInstance item)
    {
        GetComponent<ItemSlot>().item = item;
        OnUsingItem(item);
    }

    public void OnMouseDown()
    {
        if (!gameController.isInputLocked)
        {
            // The slot is emptied before ItemCleared fires, so handlers already see it empty.
            Clear();
            OnItemCleared();
        }
    }

    public void Clear()
    {
        GetComponent<ItemSlot>().RemoveItem();
    }
}
