/*
 * Hooks a handler onto the OnAfterItemUsed event of the UseItem on the same object in Start, and
 * removes it in OnDestroy.
 */
using UnityEngine;

public class E1_R3_UseTrapDoor : MonoBehaviour
{
    private UseItem useItem;

    void Start()
    {
        useItem = GetComponent<UseItem>();
        useItem.OnAfterItemUsed += UseItem_OnAfterItemUsed;
    }

    private void OnDestroy()
    {
        useItem.OnAfterItemUsed -= UseItem_OnAfterItemUsed;
    }

    private void UseItem_OnAfterItemUsed()
    {
    }
}
