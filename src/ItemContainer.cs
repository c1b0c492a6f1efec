/*
 * Returns this object's direct children as a list in hierarchy order; grandchildren are not
 * included.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemContainer : MonoBehaviour
{
    public List<GameObject> GetItems()
    {
        var childCount = transform.childCount;
        var items = new List<GameObject>();
        for (var i = 0; i < childCount; i++)
            items.Add(transform.GetChild(i).gameObject);
        return items;
    }
}
