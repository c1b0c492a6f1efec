/*
 * Static shared state for the episode: the pieces of the save-game location, a flag that gates the
 * menu items, the current two-language puzzle hint, and helpers for the scene's post-processing
 * settings, puzzle helper and puzzle-help button. UpdateHelp reads room state flags from the game
 * controller and picks a hint, in one case also playing a hand tap animation. Nothing is cached:
 * each helper searches the scene or hierarchy again on every call.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

public static class GameGlobalProperties
{
    public static string Episode1_SaveGameFolder
    {
        get {
            return "/storage/emulated/0/VeldeRex/MinusSide/E1/SaveGame";
        }
    }

    public static string Episode1_SaveGameFileName
    {
        get {
            return "MinusSide_E1_SaveGame_AutoSave000";
        }
    }

    public static string Episode1_SaveGameFileNameWithExtension
    {
        get {
            return Episode1_SaveGameFileName + ".sg";
        }
    }

    /// <summary>
    /// Joins folder, "/", file name and the ".sg" extension into one path; MenuEventHandler deletes
    /// the file at this path on New Game.
    /// </summary>
    public static string Episode1_SaveGamePath{
        get {
            return Episode1_SaveGameFolder + "/" + Episode1_SaveGameFileNameWithExtension;
        }
    }

    /// <summary>
    /// MenuEventHandler.NewGameEvent sets this false once a new game starts and returns early while
    /// it is false; MenuEventHandler.Start sets it true again.
    /// </summary>
    public static bool CanUseMenuItems {
        get;
        set;
    }

    public static string currentPuzzleHint_FA {
        get;
        set;
    }

    public static string currentPuzzleHint_EN {
        get;
        set;
    }

    public static void UpdateHelp()
    {
        bool knifeIsUsable = true;
        // Room "*" may be absent, as may R7, R5 and R8, and each then falls back to a default
        // below. R1 is used without a null check, so it must exist. First throws if a room lacks
        // the state Id asked for.
        RoomSetting R0 = GlobalProperties.GameController.FindRoomSetting("*");
        RoomSetting R1 = GlobalProperties.GameController.FindRoomSetting("R1");
        RoomSetting R7 = GlobalProperties.GameController.FindRoomSetting("R7");
        RoomSetting R5 = GlobalProperties.GameController.FindRoomSetting("R5");
        RoomSetting R8 = GlobalProperties.GameController.FindRoomSetting("R8");
        var knifeIsOnTheShelf = false;
        if (R0 != null)
            knifeIsOnTheShelf = R0.States.Where(p => p.Id == 9).First().IsChanged;
        var bothHandFreed = R1.States.Where(p => p.Id == (int)Room1Setting.State.IsHappen).First().IsChanged == knifeIsUsable;
        // The door, safe and code flags read as true while their state has not changed, and also
        // when their room is missing.
        var cabinetDoorIsOpen = !R1.States.Where(p => p.Id == (int)Room1Setting.State.E1_R1_KeyPad_IsRightPassword_IsGained).First().IsChanged;
        var doorIsOpned = true;
        if (R7 != null)
            doorIsOpned = !R7.States.Where(p => p.Id == 1).First().IsChanged;

        var safeIsOpen = true;
        if (R5 != null)
            safeIsOpen = !R5.States.Where(p => p.Id == 6).First().IsChanged;

        var hasSafeCode = true;
        if (R8 != null)
            hasSafeCode = !R8.States.Where(p => p.Id == 3).First().IsChanged;

        // The first matching branch wins. If none matches, for example when the door is open but
        // the safe is not, both hint strings keep their previous values.
        if (bothHandFreed == false && GlobalProperties.CurrentRoomNumber == 1)
        {
            GameObject.Find("TapIconContainer").transform.Find("Hand").GetComponent<Animator>().SetTrigger("Show");

            currentPuzzleHint_EN = "You can release yourself with that knife.";
            currentPuzzleHint_FA = ArabicFixerTool.FixLine("مي توني با چاقو خودت رو آزاد کني.");
        }
        else if (bothHandFreed == true && cabinetDoorIsOpen == true &&
            GlobalProperties.CurrentRoomNumber == 1 && knifeIsOnTheShelf)
        {
            currentPuzzleHint_EN = "Maybe you can find out the password from blood stains.";
            currentPuzzleHint_FA = ArabicFixerTool.FixLine("شايد از روی لکه های خون بتوني رمز رو حدس بزني. ");
        }
        else if (doorIsOpned == true && safeIsOpen == true)
        {
            if (hasSafeCode && GlobalProperties.CurrentRoomNumber == 7)
            {
                currentPuzzleHint_EN = "We should open the safe.";
                currentPuzzleHint_FA = ArabicFixerTool.FixLine("بايد گاوصندوق رو باز کنيم.");
            }
            else if (!hasSafeCode && (GlobalProperties.CurrentRoomNumber == 7 || GlobalProperties.CurrentRoomNumber == 8)
                && R7 != null)
            {
                currentPuzzleHint_EN = "Maybe the UV light will help us find out the password.";
                currentPuzzleHint_FA = ArabicFixerTool.FixLine("شايد لامپ UV کمک کنه رمز گاوصندوق رو پيدا کنيم.");
            }
            else
            {
                currentPuzzleHint_EN = "...";
                currentPuzzleHint_FA = "...";
            }
        }
        else if (doorIsOpned == false)
        {
            currentPuzzleHint_EN = "...";
            currentPuzzleHint_FA = "...";
        }
    }

    internal static void DisablePPE()
    {
        GameObject.FindObjectOfType<SettingsRealTimeUpdate>().DisablePPE();
    }

    internal static void EnablePPE()
    {
        GameObject.FindObjectOfType<SettingsRealTimeUpdate>().EnablePPE();
    }

    public static PuzzleHelp PuzzleHelper
    {
        get
        {
            return GameObject.FindObjectOfType<PuzzleHelp>();
        }
    }

    public static GameObject PuzzleHelpButton
    {
        get
        {
            return GlobalProperties.GameController.transform.Find("Canvas").Find("PuzzleHelpButton").gameObject;
        }
    }

    public static void ShowPuzzleButton()
    {
        PuzzleHelpButton.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
    }

    public static void HidePuzzleButton()
    {
        PuzzleHelpButton.transform.localScale = Vector3.zero;
    }

}
