/*
 * Shows a board and its back button after an item is used on this object, and hides them again
 * when the board is closed, releasing the global input lock.
 */
using UnityEngine;

public class E1_R1_Board : MonoBehaviour {
    public GameObject boardObject;
    public GameObject backButton;
    UseItem useItem;

    private void OnMouseDown () {
        // The UseItem subscription is made on mouse-down, not at start; before any click useItem
        // is null and the removal in OnDestroy ends up in the catch.
        useItem = GetComponent<UseItem> ();
        useItem.OnAfterItemUsed += UseItem_OnAfterItemUsed;
    }

    void OnDestroy () {
        try {
            useItem.OnAfterItemUsed -= UseItem_OnAfterItemUsed;
        } catch { }
    }

    private void UseItem_OnAfterItemUsed () {
        // Scale one shows and scale zero hides, so both objects stay active throughout.
        boardObject.transform.localScale = new Vector3 (1f, 1f, 1f);
        backButton.transform.localScale = new Vector3 (1f, 1f, 1f);
    }

    public void OnBoardClosed () {
        boardObject.transform.localScale = Vector3.zero;
        backButton.transform.localScale = Vector3.zero;
		GlobalProperties.GameController.isInputLocked = false;
    }
}
