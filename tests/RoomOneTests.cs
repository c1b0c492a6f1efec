/*
 * Drives room one's puzzles: the playable cut scene where the hanging agent swings, cuts the rope
 * and lands, the door keypad, and the board view. Keypad, Led and Press look the keypad up under
 * the game controller's canvas on every call, so they stay valid after a room is re-entered.
 * Cut-scene steps are reached by setting animator states directly rather than waiting for the
 * animations.
 */
using System;
using System.IO;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomOneTests : GameTest
{
    static Transform Keypad => GlobalProperties.GameController.transform.Find("Canvas/KeypadContainer/Keypad");
    static string Led => Keypad.Find("LED").GetComponent<Text>().text;

    /// <summary>
    /// Button names are passed with their suffix, such as "(1)" or "DEL", and joined as
    /// "Buttons/Button (1)".
    /// </summary>
    static void Press(params string[] buttons)
    {
        foreach (var b in buttons) Keypad.Find("Buttons/Button " + b).GetComponent<KeypadButton>().Tap();
    }

    [Fact]
    public void PlayableCutSceneSwingsCutsTheRopeFallsAndSwitchesToGameplayWithAnAutosave()
    {
        // A unique temp folder keeps the autosave away from other runs and is deleted at the end.
        var folder = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid());
        BootGame().folder = folder;
        Room1Setting room = null;
        Enter("E1_R1", () =>
        {
            room = Room1();
            Make<E1_R0_CutRope>("Knot", new Vector3(-3, 2, 0), typeof(BoxCollider2D)).player = GameObject.Find("Player");
            new GameObject("TapIconContainer");
        });
        var agent = GlobalProperties.Agent;
        (agent.originNode, agent.destinationNode) = (Make<NavNode>("Node (1)"), Make<NavNode>("Node (2)"));
        // The agent is disabled during the cut scene; a held drag sets Speed to 1 and releasing it
        // sets it back to 0.
        Assert.False(agent.isEnabled);
        StandIn.Pointer(900, 100, true);
        StandIn.Frame();
        StandIn.Pointer(1000, 100, true);
        StandIn.Frame();
        Assert.Equal(1, agent.animator.GetFloat("Speed"));
        StandIn.Pointer(1000, 100, false);
        StandIn.Frame();
        Assert.Equal(0, agent.animator.GetFloat("Speed"));

        TapWorld(-3, 2);
        Assert.False(agent.animator.GetBool("CutRope"));
        // The knot ignores taps until the animator is in the Swing state with CanUseKnife.
        agent.animator.SetState("Swing", "CanUseKnife");
        TapWorld(-3, 2);
        Assert.True(agent.animator.GetBool("CutRope"));

        // The end of the swing pick adds the knife as the first item and sets room state 2.
        agent.GetComponent<E1_R0_Player>().SwingPick_end();
        Assert.Equal("E1R1Knife", GlobalProperties.Inventory.items[0].serial);
        Assert.True(State("R1", 2));

        agent.GetComponent<SkeletonAnimator>().SetSlotState("Rope", true);
        agent.animator.SetState("Fall");
        StandIn.Frame();
        // After the fall the rope is removed from the skeleton and the scene's rope object is
        // shown at full scale instead.
        Assert.Null(agent.GetComponent<SkeletonAnimator>().skeleton.AttachmentOf("Rope"));
        Assert.Equal(new Vector3(1, 1, 1), room.playableCutScene.GetComponent<E1_R0_Gameplay>().rope.transform.localScale);

        agent.animator.SetState("Land", "SwitchToGameplay");
        StandIn.Frame();
        // Landing switches to gameplay: the agent is enabled, room state 4 is set, the cut scene
        // is hidden and the autosave file appears in the temp folder.
        Assert.True(agent.isEnabled && State("R1", 4));
        Assert.False(room.playableCutScene.activeSelf);
        Assert.True(File.Exists(Path.Combine(folder, GameGlobalProperties.Episode1_SaveGameFileNameWithExtension)));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void DoorKeypadOpensOnTheRightCodeAndShowsErrorOtherwise()
    {
        BootGame();
        Enter("E1_R1", () => Room1());
        // Room one's states carry Ids 1 to 5 in order, so index 3 is state 4, the one the landing
        // sets; re-entering then starts past the cut scene.
        Room("R1").States[3].IsChanged = true;
        Room1Setting room = null;
        Enter("E1_R1", () => room = Room1());
        var keypad = room.door.GetComponent<UseKeypad>();
        (keypad.animationTag, keypad.distance) = ("Action", 0.5f);
        room.door.GetComponent<UseCrowbarOnDoor>().itemSerial = "E1R1Crowbar";
        StandIn.RunSeconds(0.5f);
        TapWorld(0, -1);
        StandIn.RunSeconds(0.3f);
        Assert.Equal(new Vector3(1, 1, 1), Keypad.parent.localScale);
        Assert.True(State("*", 9));

        // Five digits are pressed but the display holds only the first four; a wrong four-digit
        // code shows ERR.
        Press("(1)", "(2)", "(3)", "(4)", "(5)");
        Assert.Equal("1234", Led);
        Assert.True(Keypad.Find("ERR").gameObject.activeSelf);
        // After 1.05 seconds the display and the error are cleared.
        StandIn.RunSeconds(1.05f);
        Assert.Equal("", Led);
        Assert.False(Keypad.Find("ERR").gameObject.activeSelf);
        Press("(4)", "DEL");
        Assert.Equal("", Led);

        // The accepted code shows OPEN and sets room state 5; one frame later the door opens and
        // both the keypad and crowbar uses are disabled.
        Press("(4)", "(8)", "(7)", "(2)");
        Assert.Equal("OPEN", Led);
        Assert.True(Keypad.Find("OPEN").gameObject.activeSelf && State("R1", 5));
        StandIn.Frame();
        Assert.True(room.door.GetComponent<DoorInteraction>().IsEnabled);
        Assert.False(keypad.IsEnabled || room.door.GetComponent<UseCrowbarOnDoor>().IsEnabled);
        StandIn.RunSeconds(1);
        Assert.Equal(Vector3.zero, Keypad.parent.localScale);

        var container = Keypad.parent;
        ((RectTransform)container).screenRect = new Rect(0, 0, 1920, 1080);
        (container.localScale, GlobalProperties.GameController.isInputLocked) = (new Vector3(1, 1, 1), false);
        // With input unlocked, a tap on the full-screen container hides it.
        StandIn.Tap(100, 100);
        Assert.Equal(Vector3.zero, container.localScale);
    }

    [Fact]
    public void BoardShowsAfterItsUseAndClosesWithItsBackButton()
    {
        var gameController = BootGame();
        Agent(2.3f);
        var board = Make<E1_R1_Board>("Board", new Vector3(2, 0, 0), typeof(BoxCollider2D), typeof(UseItem));
        (board.boardObject, board.backButton) = (new GameObject("BoardView"), new GameObject("BoardBack"));
        board.boardObject.transform.localScale = board.backButton.transform.localScale = Vector3.zero;
        (board.GetComponent<UseItem>().IsEnabled, board.GetComponent<UseItem>().animationTag, board.GetComponent<UseItem>().distance) = (true, "Action", 0.5f);
        StandIn.RunSeconds(0.5f);
        TapWorld(2, 0);
        StandIn.RunSeconds(0.3f);
        Assert.Equal(new Vector3(1, 1, 1), board.boardObject.transform.localScale);
        gameController.isInputLocked = true;
        // OnBoardClosed hides the back button and unlocks input even when it was locked.
        board.OnBoardClosed();
        Assert.Equal(Vector3.zero, board.backButton.transform.localScale);
        Assert.False(gameController.isInputLocked);
    }
}
