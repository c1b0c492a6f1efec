/*
 * Drives a laptop email screen with two emails, each in an English and a Persian version. Start
 * hides all four email bodies, shows only the buttons for GameController.Language and shapes the
 * Persian button labels. ReadEmail1 and ReadEmail2 play a bleep, show one body in the current
 * language and hide the other three. Reading the second email also marks global state 7 as changed
 * and saves it. BackButton hides the whole screen and restores the inventory, slot, puzzle button
 * and input, undoing E1_R7_GetNoteForCarKeys.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class E1_R7_EmailHandler : MonoBehaviour
{
    public GameObject email1Btn_EN;
    public GameObject email1Btn_FA;
    public GameObject email2Btn_EN;
    public GameObject email2Btn_FA;

    public GameObject email1_EN;
    public GameObject email1_FA;
    public GameObject email2_EN;
    public GameObject email2_FA;

    // Start is called before the first frame update
    void Start()
    {
        // Bodies are hidden by zero scale, not deactivated, so they stay active objects.
        email1_EN.transform.localScale = Vector3.zero;
        email1_FA.transform.localScale = Vector3.zero;
        email2_EN.transform.localScale = Vector3.zero;
        email2_FA.transform.localScale = Vector3.zero;


        // Only "EN" and "FA" are handled. Any other value leaves the buttons at their scene scale.
        if(GlobalProperties.GameController.Language == "EN")
        {
            email1Btn_EN.transform.localScale = new Vector3(0.7745081f, 0.7745081f, 0.7745081f);
            email1Btn_FA.transform.localScale = Vector3.zero;

            email2Btn_EN.transform.localScale = new Vector3(0.7745081f, 0.7745081f, 0.7745081f);
            email2Btn_FA.transform.localScale = Vector3.zero;
        } else if(GlobalProperties.GameController.Language == "FA")
        {
            email1Btn_FA.transform.localScale = new Vector3(0.7745081f, 0.7745081f, 0.7745081f);
            email1Btn_EN.transform.localScale = Vector3.zero;

            email2Btn_FA.transform.localScale = new Vector3(0.7745081f, 0.7745081f, 0.7745081f);
            email2Btn_EN.transform.localScale = Vector3.zero;
        }

        // Replaces the Persian yeh with the Arabic yeh before ArabicFixerTool shapes the label.
        // This runs for the Persian labels whatever the current language is.
        email1Btn_FA.GetComponentInChildren<Text>().text = ArabicFixerTool.FixLine(email1Btn_FA.GetComponentInChildren<Text>().text.Replace("ی", "ي"));
        email2Btn_FA.GetComponentInChildren<Text>().text = ArabicFixerTool.FixLine(email2Btn_FA.GetComponentInChildren<Text>().text.Replace("ی", "ي"));
    }

    public void ReadEmail1()
    {
        GlobalProperties.AudioManager.Play("FX_Bleep", false);
        // If the language is neither "EN" nor "FA", the bleep still plays but no body changes.
        if(GlobalProperties.GameController.Language == "EN")
        {
            email1_EN.transform.localScale = new Vector3(1, 1, 1);
            email1_FA.transform.localScale = Vector3.zero;

            email2_EN.transform.localScale = Vector3.zero;
            email2_FA.transform.localScale = Vector3.zero;
        } else if(GlobalProperties.GameController.Language == "FA")
        {
            email1_FA.transform.localScale = new Vector3(1, 1, 1);
            email1_EN.transform.localScale = Vector3.zero;

            email2_EN.transform.localScale = Vector3.zero;
            email2_FA.transform.localScale = Vector3.zero;
        }        
    }

    public void ReadEmail2()
    {
        GlobalProperties.AudioManager.Play("FX_Bleep", false);
        if (GlobalProperties.GameController.Language == "EN")
        {
            email2_EN.transform.localScale = new Vector3(1, 1, 1);
            email2_FA.transform.localScale = Vector3.zero;

            email1_EN.transform.localScale = Vector3.zero;
            email1_FA.transform.localScale = Vector3.zero;
        }
        else if (GlobalProperties.GameController.Language == "FA")
        {
            email2_FA.transform.localScale = new Vector3(1, 1, 1);
            email2_EN.transform.localScale = Vector3.zero;

            email1_EN.transform.localScale = Vector3.zero;
            email1_FA.transform.localScale = Vector3.zero;
        }

        // First() throws if the "*" setting or state 7 is missing. Each read sets the state to
        // true again and saves it.
        RoomSetting roomSetting = GlobalProperties.GameController.RoomSettings.Where(c => c.RoomName == "*").First();
        roomSetting.States.Where(c => c.Id == 7).First().IsChanged = true;
        GlobalProperties.GameController.SaveRoomSetting(roomSetting);
    }

    public void BackButton()
    {
        // The find succeeds because the screen is hidden by scale and stays active.
        GameObject laptopUI = GameObject.Find("LaptopEmailScreen");

        laptopUI.transform.localScale = Vector3.zero;
        GlobalProperties.InventoryButton.Show();
        GlobalProperties.UsingSlot.Show();
        GameGlobalProperties.ShowPuzzleButton();
        GlobalProperties.GameController.isInputLocked = false;
    }
}
