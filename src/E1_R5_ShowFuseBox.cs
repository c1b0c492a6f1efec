/*
 * Opens the fuse box puzzle through Show when the linked UseItem reports it was used, then calls
 * Reset on that UseItem. The handler is removed on destroy.
 */
using UnityEngine;

public class E1_R5_ShowFuseBox : MonoBehaviour
{
    public UseItem useItem;
    public GameObject fuseBoxPuzzle;

    void Start()
    {
        useItem.OnAfterItemUsed += UseItem_IsDone;
    }

    private void UseItem_IsDone()
    {
        fuseBoxPuzzle.GetComponent<E1_R5_FuseBoxPuzzle>().Show();
        useItem.Reset();
    }

    private void OnDestroy()
    {
        try
        {
            useItem.OnAfterItemUsed -= UseItem_IsDone;
        }
        catch
        {

        }
    }

    void Update()
    {

    }
}
