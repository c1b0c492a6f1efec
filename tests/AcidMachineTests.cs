/*
 * Exercises the acid-machine countdown in room E1_R5 from start to end. It covers the reverse
 * timer's per-second, every-N-seconds and timeout events, the trigger cut scene that starts the
 * countdown and raises the acid, and the fuse-box puzzle. In that puzzle, tools, screws and wires
 * either stop the machine and open the gate or flood the body with acid. Each test boots the game
 * first. The fuse-box tests share OpenFuseBox, which builds the room, starts the timer and taps
 * the fuse box so the puzzle is open before any tool is used.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AcidMachineTests : GameTest
{

    [Fact]
    public void TimerTicksEachSecondRaisesItsEventsAndItsTimeoutEndsTheGame()
    {
        BootGame();
        Agent(0);
        var timer = GlobalProperties.ReverseTimer;
        var display = timer.GetComponent<GlobalAcidMachineTimer>();
        (timer.minutes, timer.seconds, timer.secordsToTrigger) = (1, 0, 10);
        // Each event appends one letter, so the string records the order in which the three events
        // fired.
        string events = "";
        timer.EverySecondTriggered += () => events += "s";
        timer.SecondsTriggered += () => events += "S";
        timer.Timeout += () => events += "T";
        timer.StartTimer();
        Assert.Equal("01:00", timer.timerText);
        // The first frame after StartTimer already shows 00:59. The display's scale stays zero
        // until its visible flag is set, and then it shows the same text as the timer.
        StandIn.Frame();
        Assert.Equal("00:59", timer.timerText);
        Assert.Equal(Vector3.zero, display.transform.localScale);
        display.visible = true;
        StandIn.RunSeconds(1);
        StandIn.Frame();
        Assert.Equal(("00:58", "00:58"), (timer.timerText, display.timerText.text));
        Assert.Equal(One, display.transform.localScale);
        // With timeScale at zero the two simulated seconds must not tick, so the clock goes on
        // from 00:58 and reaches 00:49 after nine more seconds.
        Time.timeScale = 0;
        StandIn.RunSeconds(2);
        Time.timeScale = 1;
        StandIn.RunSeconds(9);
        Assert.Equal("00:49", timer.timerText);
        Assert.Equal("ssssssssssS", events);
        // After StopTimer the text stays frozen even as time passes.
        timer.StopTimer();
        StandIn.RunSeconds(2);
        Assert.Equal("00:49", timer.timerText);

        events = "";
        timer.StartTimer();
        // Running past zero must fire Timeout after the last per-second tick, show the subtitle
        // and lock input, and four seconds later load the game-over scene. The single 'T' checked
        // afterwards shows the timeout is not repeated.
        StandIn.RunSeconds(60.5f);
        Assert.Equal("00:00", timer.timerText);
        Assert.Equal((59, 5), (events.Count(c => c == 's'), events.Count(c => c == 'S')));
        Assert.EndsWith("sT", events);
        Assert.Equal("Nooooooo!!!", Subtitle());
        Assert.True(GlobalProperties.GameController.isInputLocked);
        StandIn.RunSeconds(4);
        Assert.Equal("E1_GameOver", Scene);
        Assert.Single(events, 'T');

        // A second StartTimer call half a second into a run must not speed up the count: three
        // seconds after the first start the clock reads 00:57.
        timer.StartTimer();
        StandIn.RunSeconds(0.5f);
        timer.StartTimer();
        StandIn.RunSeconds(2.5f);
        Assert.Equal("00:57", timer.timerText);
    }

    [Fact]
    public void ReachingTheTriggerStartsTheCountdownCutSceneAndTheAcidRises()
    {
        BootGame();
        E1_R5_RoomSetting room = null;
        E1_R5_TimerTrigger trigger = null;
        // Enter loads E1_R5 and runs the lambda to build its objects, and room and trigger are
        // captured for the checks that follow.
        Enter("E1_R5", () =>
        {
            room = Room5();
            var agent = Agent(0);
            // The trigger sits at x = 3, with the agent as its NavTrigger target and (6, 0) as the
            // destination of the cut-scene walk.
            trigger = Make<E1_R5_TimerTrigger>("TimerTrigger", new Vector3(3, 0, 0), typeof(NavTrigger));
            (trigger.GetComponent<NavTrigger>().target, trigger.acidTube, trigger.destination) = (agent.gameObject, room.acidTube, new Vector2(6, 0));
        });
        var acid = room.acidTube.liquid.transform;
        Assert.Equal(0, acid.localScale.y);
        // Putting the agent at 2.5, close to the trigger at 3, fires it on the next frame. State 3
        // of the master room "*" is set, input is locked and the inventory button is hidden.
        GlobalProperties.Agent.transform.position = new Vector3(2.5f, 0, 0);
        StandIn.Frame();
        Assert.True(State("*", 3) && GlobalProperties.GameController.isInputLocked);
        Assert.Equal(Vector3.zero, GlobalProperties.InventoryButton.transform.localScale);
        // After about two seconds the agent walks with Speed 2. Two seconds later the countdown is
        // running, its display is visible and input is unlocked again.
        StandIn.RunSeconds(2.1f);
        Assert.Equal(2, GlobalProperties.Agent.animator.GetFloat("Speed"));
        StandIn.RunSeconds(2);
        Assert.True(GlobalProperties.ReverseTimer.isWorking);
        Assert.True(GlobalProperties.ReverseTimer.GetComponent<GlobalAcidMachineTimer>().visible);
        Assert.False(GlobalProperties.GameController.isInputLocked);
        StandIn.Frame();
        Assert.Equal("If the time runs out, my body will be dissolved.", Subtitle());
        StandIn.RunSeconds(4);
        Assert.Equal("I must stop the device.", Subtitle());
        var timer = GlobalProperties.ReverseTimer;
        // The acid height follows elapsed time as 2/300 × (299 − remaining seconds); for example,
        // with 295 seconds left it is 2/300 × 4 ≈ 0.0267.
        Assert.Equal(2f / 300 * (299 - timer.currentMinutes * 60 - timer.currentSeconds), acid.localScale.y, 5);
        Assert.True(acid.localScale.y > 0);
    }

    /// <summary>
    /// Places the agent at 2.3 and a UseItem at x = 2 that shows the fuse-box puzzle, then starts
    /// the countdown and taps the item. The 0.3 s wait lets the tap's action finish before the
    /// puzzle is returned.
    /// </summary>
    static E1_R5_FuseBoxPuzzle OpenFuseBox(bool withToolbox)
    {
        BootGame();
        E1_R5_RoomSetting room = null;
        Enter("E1_R5", () =>
        {
            room = Room5();
            Agent(2.3f);
            var show = Make<E1_R5_ShowFuseBox>("ShowFuseBox");
            (show.fuseBoxPuzzle, show.useItem) = (room.puzzle.gameObject, Make<UseItem>("FuseBoxInRoom", new Vector3(2, 0, 0), typeof(BoxCollider2D)));
            (show.useItem.IsEnabled, show.useItem.animationTag, show.useItem.distance) = (true, "Action", 0.5f);
        });
        // Whether the toolbox is in the inventory decides if the puzzle's toolbox is shown, as the
        // two callers assert.
        if (withToolbox) GlobalProperties.Inventory.AddItem("E1R3ToolBox");
        GlobalProperties.ReverseTimer.StartTimer();
        StandIn.RunSeconds(0.5f);
        TapWorld(2, 0);
        StandIn.RunSeconds(0.3f);
        return room.puzzle;
    }

    [Fact]
    public void ScrewsOpenTheFuseBoxAndTheRightWiresStopTheMachineAndOpenTheGate()
    {
        var puzzle = OpenFuseBox(true);
        Assert.Equal(One, puzzle.fuseBoxPuzzle.transform.localScale);
        Assert.Equal(One, puzzle.toolbox.transform.localScale);
        GameObject Tool(string name) => new GameObject(name);
        // While isEnabled is false a screw tap is ignored, so the first screw keeps its full
        // scale.
        puzzle.isEnabled = false;
        puzzle.SelectTool(Tool("ScrewDriver"));
        puzzle.ScrewAScrew(puzzle.doorScrews[0]);
        Assert.Equal(One, puzzle.doorScrews[0].transform.localScale);
        puzzle.isEnabled = true;
        puzzle.SelectTool(Tool("ScrewDriver"));
        // Removing every door screw opens the door animator, sets R5 state 2 and shows the open
        // door in the environment.
        foreach (var screw in puzzle.doorScrews) puzzle.ScrewAScrew(screw);
        Assert.True(puzzle.fuseBoxDoor.GetComponent<Animator>().GetBool("Open") && State("R5", 2));
        Assert.Equal(One, puzzle.fuseBoxDoorInEnvironment.GetComponent<E1_R5_FuseBoxDoor>().open.transform.localScale);

        puzzle.SelectTool(Tool("Pliers"));
        // Wires 0 and 4 are the right pair: cutting them sets R5 states 3 and 4 and hides wire 4.
        // After a subtitle and about two seconds, the timer stops and hides and the corpse item is
        // enabled. Two seconds later, state 6 drains the acid to the tube's minimum and removes
        // the gate block.
        puzzle.CutWire(puzzle.wires[0]);
        puzzle.CutWire(puzzle.wires[4]);
        Assert.True(State("R5", 4) && State("R5", 3));
        Assert.Equal(Vector3.zero, puzzle.wires[4].transform.localScale);
        StandIn.Frame();
        Assert.Equal("The device is stopped working!", Subtitle());
        StandIn.RunSeconds(2.1f);
        Assert.True(State("R5", 5) && puzzle.corpseUseItem.IsEnabled);
        Assert.False(GlobalProperties.ReverseTimer.isWorking);
        Assert.Equal(Vector3.zero, GlobalProperties.ReverseTimer.transform.localScale);
        StandIn.RunSeconds(2.1f);
        Assert.True(State("R5", 6));
        Assert.Equal(puzzle.tube.minimumSize, puzzle.acid.transform.localScale.y);
        Assert.Equal(Vector3.zero, GameObject.Find("GateBlock").transform.localScale);
        Assert.Equal("Hurry! We should see if this body is yours or not!", Subtitle());

        // Music is started so the ending can be checked to stop it.
        GlobalProperties.AudioManager.Play("Music_Background");
        var agent = GlobalProperties.Agent;
        (agent.originNode, agent.destinationNode, agent.transform.position) = (Make<NavNode>("Node (7)"), Make<NavNode>("Node (8)"), new Vector3(6, 0, 0));
        puzzle.corpseUseItem.animationTag = "Action";
        TapWorld(6, 0);
        StandIn.RunSeconds(0.3f);
        Assert.True(GlobalProperties.GameController.isGameFinished && System.IO.File.Exists(SavePath));
        Assert.False(Playing("Music_Background"));
        Assert.Equal("E1_Ending", Scene);
    }

    [Fact]
    public void WithoutToolboxNoToolsAndAWrongWireDrownsTheBodyInAcid()
    {
        var puzzle = OpenFuseBox(false);
        // Without the toolbox the toolbox stays hidden, but selecting a GameObject named Pliers
        // still lets a wire be cut.
        Assert.Equal(Vector3.zero, puzzle.toolbox.transform.localScale);
        GlobalProperties.AudioManager.Play("Music_Full");
        var failed = 0;
        puzzle.Fail += () => failed++;
        puzzle.SelectTool(new GameObject("Pliers"));
        // Wire 2 is wrong: Fail fires once, the corpse item stays disabled and the timer stops.
        // Within 1.6 s the acid reaches 1.5, and then the game-over subtitle and scene follow and
        // the music stops.
        puzzle.CutWire(puzzle.wires[2]);
        Assert.Equal(1, failed);
        Assert.False(puzzle.corpseUseItem.IsEnabled || GlobalProperties.ReverseTimer.isWorking);
        StandIn.RunSeconds(1.6f);
        Assert.Equal(1.5f, puzzle.acid.transform.localScale.y);
        StandIn.RunSeconds(0.6f);
        Assert.Equal("Nooooooo!!!", Subtitle());
        StandIn.RunSeconds(4);
        Assert.Equal("E1_GameOver", Scene);
        Assert.False(Playing("Music_Full"));
    }
}
