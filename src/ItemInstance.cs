/*
 * Catalogue asset that pairs a serial with the sprite shown in the inventory tiles.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "InventoryItem", menuName = "VeldeRex/InventoryItem", order = 0)]
public class ItemInstance : ScriptableObject
{
    public string serial;
    public Sprite image;
}
