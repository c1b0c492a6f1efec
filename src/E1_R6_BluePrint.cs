/*
 * Opens the blueprint view when an item is used on this object. It hides the help, inventory, slot
 * and settings UI, turns on BluePrintContainer and shows the back button at half scale.
 * BluePrintNavigation.BluePrintBackButton reverses these UI changes.
 */
using System.Linq;
using UnityEngine;

public class E1_R6_BluePrint : MonoBehaviour
{
    UseItem useItem;
    public GameObject bluePrintBackButton;
    public Vector3 initPosition;


    private void Start()
    {
        useItem = GetComponent<UseItem>();
        useItem.OnAfterItemUsed += UseItem_IsDone;
    }

    private void OnDestroy()
    {
        try
        {
            useItem.OnAfterItemUsed -= UseItem_IsDone;
        }catch { }
    }

    void UseItem_IsDone()
    {
        GameGlobalProperties.PuzzleHelpButton.transform.localScale = Vector3.zero;        
        GlobalProperties.UsingSlot.Hide();
        GlobalProperties.InventoryButton.Hide();
        GlobalProperties.GameController.transform.Find("Canvas").Find("SettingsButtonContainer").localScale = Vector3.zero;

        // Unlike GameObject.Find, Resources.FindObjectsOfTypeAll also returns inactive objects.
        // This matters because BluePrintNavigation deactivates the container when it closes.
        Transform bluePrintContainer = Resources.FindObjectsOfTypeAll<Transform>().Where(c => c.name == "BluePrintContainer").FirstOrDefault();

        bluePrintContainer.gameObject.SetActive(true);
        bluePrintBackButton.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        GlobalProperties.InventoryButton.Hide();
        GlobalProperties.UsingSlot.Hide();        
        // Resetting the UseItem lets the item be used again to reopen the blueprint.
        useItem.Reset();
    }
}
