/*
 * A scene object the player can collect. Its stateProperty setter hides it by zeroing the scale
 * when it enters the inventory, and restores the scale captured in Awake when it returns to the
 * environment. InventoryManager matches it to catalogue assets by serial.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public enum ItemState
    {
        InEnvironment,
        InInventory
    }

    private ItemState _state;
    public string serial;
    [Space] public Sprite environmentSprite;
    public Sprite inventorySprite;

    private InventoryManager inventoryManager;

    private Vector3 scale;

    [SerializeField]
    public ItemState stateProperty
    {
        get => _state;
        set
        {
            _state = value;
            if (value == ItemState.InInventory)
            {
                gameObject.transform.localScale = Vector3.zero;
            }
            else
            {
                gameObject.transform.localScale = scale;
            }
        }
    }

    /// <summary>
    /// The original size is recorded here so the setter has a size to restore later.
    /// </summary>
    private void Awake()
    {
        scale = transform.localScale;
    }

    private void Start()
    {
        // Requires an object tagged "Inventory" or this throws. The result is then replaced by
        // GlobalProperties.Inventory.
        inventoryManager = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryManager>();
        inventoryManager = GlobalProperties.Inventory;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(1, 1, 1));
    }
}
