/*
 * Shows and hides the in-game menus by calling the MenuEventHandler_InGame component on the
 * GameController's Canvas/MenuManager child. At startup it hides the menus and shrinks the
 * settings button to nothing.
 */
using UnityEngine;

public class InGameMenuHandler : MonoBehaviour
{
    public GameObject settingButton;

    void Start()
    {
        HideMenus();
        // A zero scale hides the button visually but leaves it active in the scene.
        settingButton.transform.localScale = Vector3.zero;
    }

    public void ShowMenus()
    {
        var canvasTransform = GlobalProperties.GameController.transform.Find("Canvas");
        var menuManager = canvasTransform.Find("MenuManager");
        menuManager.GetComponent<MenuEventHandler_InGame>().ShowMenu();
    }

    public void HideMenus()
    {
        var canvasTransform = GlobalProperties.GameController.transform.Find("Canvas");
        var menuManager = canvasTransform.Find("MenuManager");
        menuManager.GetComponent<MenuEventHandler_InGame>().HideMenu(false);
    }
}
