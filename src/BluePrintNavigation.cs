/*
 * Lets the player drag a blueprint panel with the mouse, and closes the panel again while
 * restoring the game UI. OnMouseDown stores the pointer's offset from the panel, and OnMouseDrag
 * uses that offset each frame, so a press has to come before a drag. BluePrintBackButton hides the
 * panel and back button, shows the inventory, slot, help and settings UI again, and unlocks input.
 * If state 1 of room R7 is not yet changed, it also shows a hint subtitle.
 */
using UnityEngine;
using System.Linq;

public class BluePrintNavigation : MonoBehaviour
{
    /// <summary>
    /// Offset from the pointer to the panel, taken at press time. The y part is stored as panel
    /// minus mouse, so OnMouseDrag adds it to mouse y.
    /// </summary>
    private Vector2 distance = Vector2.zero;
    public GameObject bluePrintBackButton;
    public float dragSpeed = 0.01f;

    public void OnMouseDown()
    {
        Vector3 mousePos = Input.mousePosition;
        Vector3 scrollPos = this.transform.GetComponent<RectTransform>().transform.position;

        // Example: mouse (500,300) and panel (400,350) give distance (100,50). Dragging the mouse
        // to (600,300) then targets (500,350), which keeps the grab point under the cursor.
        distance = new Vector2(mousePos.x - scrollPos.x, scrollPos.y - mousePos.y);
    }

    public void OnMouseDrag() {

        Vector3 mousePos = Input.mousePosition;
        Vector3 scrollPos = this.transform.GetComponent<RectTransform>().transform.position;
                       
        // The lerp factor is Time.deltaTime * dragSpeed. With the default 0.01 at 60 fps, that is
        // about 0.00017, so the panel closes only a small share of the gap each frame.
        this.transform.GetComponent<RectTransform>().transform.position = Vector2.Lerp(scrollPos, new Vector2(mousePos.x - distance.x, (mousePos.y + distance.y)), Time.deltaTime * dragSpeed);
    }

    public void TapAndDrag()
    {
        
    }
    public void BluePrintBackButton()
    {
        this.gameObject.SetActive(false);
        // GameObject.Find returns only active objects. The button is hidden by zero scale instead
        // of being deactivated, so it can still be found here next time.
        GameObject backButton = GameObject.Find("BluePrintBackButton");
        backButton.transform.localScale = Vector3.zero;
        GlobalProperties.InventoryButton.Show();        
        GlobalProperties.UsingSlot.Show();
        GlobalProperties.GameController.isInputLocked = false;
        GameGlobalProperties.PuzzleHelpButton.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        GlobalProperties.UsingSlot.Show();
        GlobalProperties.InventoryButton.Show();
        GlobalProperties.GameController.transform.Find("Canvas").Find("SettingsButtonContainer").localScale = new Vector3(0.7f, 0.7f, 0.7f);

        //Show Hint
        RoomSetting roomSetting = GlobalProperties.GameController.FindRoomSetting("R7");
        if (roomSetting != null) {
            // First() throws if R7 has no state with Id 1. The hint below shows only while that
            // state is unchanged.
            bool emailOpenDone = roomSetting.States.Where(c => c.Id == 1).First().IsChanged;

            if (!emailOpenDone)
            {
                GameController.Dialog dialog1 = new GameController.Dialog
                {
                    characterSerial = "EL",
                    EnText = "Maybe there is a connection between these numbers and the password of the safe.",
                    FaText = ArabicFixerTool.FixLine("شايد يه رابطه اي بين اين اعداد و رمز گاوصندوق باشه!"),
                    Index = 0,
                    Time = 5
                };

                GlobalProperties.GameController.ShowSubTitle(true, new GameController.Dialog[] { dialog1 });
            }
        }        
    }
}
