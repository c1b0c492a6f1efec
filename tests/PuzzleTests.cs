/*
 * Covers single puzzles built around UseItem: each places the puzzle object at x = 2 next to an
 * agent, taps it with or without an inventory item held, and checks subtitles, global ("*") and
 * room states, sounds and scales. Use builds the usable object and TapAndWait taps the same spot,
 * so the two must agree on x = 2. Several tests build the room inside an Enter callback, which
 * runs again on each Enter, so objects captured by it must be read after the last Enter. The state
 * numbers set here are the ones the room-restore tests mark as changed to reproduce a finished
 * puzzle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PuzzleTests : GameTest
{

    /// <summary>
    /// The BoxCollider2D is put ahead of the extra component types; the object is enabled with the
    /// "Action" animation tag and a reach of 0.5.
    /// </summary>
    static T Use<T>(string name, string serial, params System.Type[] more) where T : UseItem
    {
        var use = Make<T>(name, new Vector3(2, 0, 0), more.Prepend(typeof(BoxCollider2D)).ToArray());
        (use.IsEnabled, use.itemSerial, use.animationTag, use.distance) = (true, serial, "Action", 0.5f);
        return use;
    }

    static void TapAndWait(float seconds = 0.3f)
    {
        // x = 2 is where Use places every puzzle object; the default 0.3 seconds is, in these
        // tests, long enough for the use to take effect.
        TapWorld(2, 0);
        StandIn.RunSeconds(seconds);
    }

    [Fact]
    public void KeycardDoorWantsTheKeyCardAndOpensWithIt()
    {
        BootGame();
        // The agent at x = 2.6 is 0.6 from the door, inside the door script's reach of 1 and the
        // UseItem's reach of 0.7 set below.
        Agent(2.6f);
        var door = Use<UseItem>("DisposalRoomDoor", "E1R7KeyCard", typeof(DoorInteraction), typeof(E1_R2_DisposalRoomDoor));
        door.GetComponent<E1_R2_DisposalRoomDoor>().distance = 1;
        door.distance = 0.7f;
        StandIn.RunSeconds(0.5f);
        TapAndWait();
        Assert.Equal("This door needs a keycard! Maybe there is one around here somewhere!", Subtitle());
        Assert.False(door.GetComponent<DoorInteraction>().IsEnabled);

        // Holding the keycard makes the same tap satisfy the use: global state 8 is set and the
        // door becomes enabled.
        Hold("E1R7KeyCard");
        TapAndWait();
        Assert.True(State("*", 8) && door.GetComponent<DoorInteraction>().IsEnabled);
    }

    [Fact]
    public void HoseThenGasCanFillTheCanFromTheCar()
    {
        BootGame();
        Room3_Setting room = null;
        Enter("E1_R3", () => { room = Room3(); Agent(2.3f); });
        StandIn.RunSeconds(0.5f);
        Hold("E1R6Hose");
        TapAndWait();
        Assert.Equal("I put the hose inside the fuel tank.", Subtitle());
        // After the first use the hose is shown at the car at this scale, and room state 1 records
        // it.
        Assert.Equal(new Vector3(11.38035f, 11.38035f, 11.38035f), room.car_hose.transform.localScale);
        Assert.True(State("R3", 1));

        Hold("E1R4GasCan");
        TapAndWait();
        Assert.True(Playing("FX_PouringGas"));
        // While the gas pours the hose is hidden; after three seconds global state 1 and room
        // state 2 are set, input is unlocked and the hose is back at its scale.
        Assert.Equal(Vector3.zero, room.car_hose.transform.localScale);
        StandIn.RunSeconds(3);
        Assert.True(State("*", 1) && State("R3", 2));
        Assert.False(GlobalProperties.GameController.isInputLocked);
        Assert.Equal(new Vector3(11.38035f, 11.38035f, 11.38035f), room.car_hose.transform.localScale);
    }

    [Fact]
    public void GeneratorRunsOnlyOnAFilledGasCan()
    {
        BootGame();
        E1_R4_UseGasCan generator = null;
        // Called by each Enter, so generator always points at the object built on the latest
        // entry.
        void Build()
        {
            AgentOnNodes(2.3f, 0);
            generator = Use<UseItem>("Generator", "E1R4GasCan").gameObject.AddComponent<E1_R4_UseGasCan>();
            (generator.lights, generator.smoke) = (new GameObject("Lights"), Make<ParticleSystem>("Smoke"));
            generator.lights.transform.localScale = Vector3.zero;
        }
        Enter("E1_R4", Build);
        StandIn.RunSeconds(0.5f);
        Hold("E1R4GasCan");
        TapAndWait();
        // Used before any gas was poured, the can only gives the empty subtitle and global state 2
        // stays clear.
        Assert.Equal("There is no gas in it. It's empty!", Subtitle());
        Assert.False(State("*", 2));

        // Index 0 is global state 1, the one the gas pouring sets in the hose test; with it
        // changed, the re-entered room treats the can as filled.
        Room("*").States[0].IsChanged = true;
        // The pouring sound is started here so the test can check that a successful use stops it.
        GlobalProperties.AudioManager.Play("FX_PouringGas");
        Enter("E1_R4", Build);
        StandIn.RunSeconds(0.5f);
        TapAndWait();
        Assert.True(State("*", 2));
        // A successful use shows the lights, starts the generator sound and shows the save icon.
        Assert.Equal(One, generator.lights.transform.localScale);
        Assert.True(Playing("FX_PowerGenerator"));
        Assert.False(Playing("FX_PouringGas"));
        Assert.Equal(One, GlobalProperties.SaveGameIcon.transform.localScale);
    }

    [Fact]
    public void CarKeysDriveTheVanAndOpenTheTrapDoor()
    {
        BootGame();
        Room3_Setting room = null;
        CarKeysInteractionManager keys = null;
        Enter("E1_R3", () =>
        {
            room = Room3();
            Agent(2.3f);
            keys = Use<UseItem>("VanKeys", "E1R8CarKeys").gameObject.AddComponent<CarKeysInteractionManager>();
            (keys.node, keys.vanAnimator, keys.vanSpeed, keys.trapDoor) = (Make<NavNode>("VanNode", new Vector3(3, 0, 0)), room.vanAnimated.GetComponent<Animator>(), 20, room.trapDoorInteraction);
            GameObject Marker(string name, float x) => Make<Transform>(name, new Vector3(x, 0, 0)).gameObject;
            (keys.position, keys.vanPosition, keys.playerStartPos) = (Marker("Mount", 2.5f), Marker("VanStop", 6), Marker("Out", 7));
            (keys.playerFinalPos1, keys.playerFinalPos2, keys.cameraTarget) = (Marker("Final1", 5), Marker("Final2", 4), Marker("VanCamera", 0));
            room.carKeyInteractionManager = keys;
            Camera.main.gameObject.AddComponent<CameraFollow>();
        });
        var done = 0;
        keys.OnAnimationComplete += () => done++;
        (GlobalProperties.Agent.originNode, GlobalProperties.Agent.destinationNode) = (keys.node, keys.node);
        StandIn.RunSeconds(0.5f);
        Hold("E1R8CarKeys");
        // After 2.5 seconds the agent is hidden (scale zero) and the camera follows the VanCamera
        // marker instead.
        TapAndWait(2.5f);
        Assert.Equal(Vector3.zero, GlobalProperties.Agent.transform.localScale);
        Assert.Same(keys.cameraTarget, Camera.main.GetComponent<CameraFollow>().target);

        StandIn.RunSeconds(4);
        // The van drives to the VanStop marker at x = 6, and OnAnimationComplete fires once
        // shortly after.
        Assert.Equal(6, room.vanAnimated.transform.position.x);
        StandIn.RunSeconds(2);
        Assert.Equal(1, done);
        StandIn.RunSeconds(6);
        // The agent ends at Final2 (x = 4); done is checked again to show the event is not raised
        // a second time, and the finish unlocks input, enables the trap door, sets room state 4
        // and writes the save file.
        Assert.Equal(4, GlobalProperties.Agent.transform.position.x);
        Assert.True(room.trapDoorInteraction.IsEnabled && State("R3", 4));
        Assert.Equal(1, done);
        Assert.False(GlobalProperties.GameController.isInputLocked);
        Assert.True(System.IO.File.Exists(SavePath));

        var player = GlobalProperties.Agent.GetComponent<Player>();
        player.vanAnimated = room.vanAnimated;
        // OnReachCarDoor sets the Drive flag on the animator of the van it was given.
        player.OnReachCarDoor();
        Assert.True(room.vanAnimated.GetComponent<Animator>().GetBool("Drive"));
    }

    [Fact]
    public void LockedDoorOfRoomSixOpensOnlyWithTheCrowbar()
    {
        BootGame();
        Agent(2.3f);
        // The door control gets an empty serial and the crowbar use the crowbar serial; a tap with
        // nothing held gives the locked subtitle.
        var control = Use<E1_R6_LeftDoorControl>("LeftDoor", "", typeof(DoorInteraction), typeof(PlaySound), typeof(AudioSource));
        var crowbar = control.gameObject.AddComponent<E1_R6_UseCrowbarOnDoor>();
        (crowbar.IsEnabled, crowbar.itemSerial, crowbar.animationTag, crowbar.distance) = (true, "E1R1Crowbar", "Action", 0.5f);
        // A one-second mono clip, 44100 samples at 44100 Hz, so PlaySound has something to play
        // when the door opens.
        control.GetComponent<PlaySound>().soundClips = new[] { AudioClip.Create("Crowbar", 44100, 1, 44100, false) };
        StandIn.RunSeconds(0.5f);
        TapAndWait();
        Assert.Equal("It's locked. It won't budge.", Subtitle());
        Assert.False(control.GetComponent<DoorInteraction>().IsEnabled);

        Hold("E1R1Crowbar");
        TapAndWait();
        Assert.Equal("It's open.", Subtitle());
        Assert.True(control.GetComponent<DoorInteraction>().IsEnabled && control.GetComponent<AudioSource>().isPlaying);
        // After opening, both the control and the crowbar use are disabled so neither can fire
        // again.
        Assert.False(control.IsEnabled || crowbar.IsEnabled);
    }

    [Fact]
    public void BluePrintHidesTheHudAndItsBackButtonRestoresItWithTheSafeHint()
    {
        var gameController = BootGame();
        // A saved R7 setting with an unchanged state Id 1 is present before the blueprint is used.
        gameController.SaveRoomSetting(new RoomSetting { RoomName = "R7", States = { new RoomState { Id = 1 } } });
        Agent(2.3f);
        var bluePrint = Use<UseItem>("BluePrint", "").gameObject.AddComponent<E1_R6_BluePrint>();
        bluePrint.bluePrintBackButton = new GameObject("BluePrintBackButton");
        var container = Boot.Add(null, "BluePrintContainer", typeof(BoxCollider2D)).AddComponent<BluePrintNavigation>();
        (container.transform.position, container.dragSpeed) = (new Vector3(1000, 540, 0), 60);
        container.GetComponent<BoxCollider2D>().size = new Vector2(2200, 2200);
        container.gameObject.SetActive(false);
        // The puzzle help button is shown first so the test can see the blueprint hide it and the
        // back button bring it back at 0.7 scale.
        GameGlobalProperties.ShowPuzzleButton();
        StandIn.RunSeconds(0.5f);
        TapAndWait();
        Assert.True(container.gameObject.activeSelf);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), bluePrint.bluePrintBackButton.transform.localScale);
        Assert.Equal(Vector3.zero, GameGlobalProperties.PuzzleHelpButton.transform.localScale);

        StandIn.Pointer(960, 540, true);
        StandIn.Frame();
        StandIn.Pointer(1060, 540, true);
        StandIn.Run(3);
        StandIn.Pointer(1060, 540, false);
        StandIn.Frame();
        // A 100-pixel drag, 960 to 1060, moves the container by the same 100 units, from x 1000 to
        // 1100.
        Assert.Equal(new Vector3(1100, 540, 0), container.transform.position);

        container.BluePrintBackButton();
        StandIn.Frame();
        Assert.False(container.gameObject.activeSelf);
        Assert.Equal(new Vector3(0.7f, 0.7f, 0.7f), GameGlobalProperties.PuzzleHelpButton.transform.localScale);
        Assert.Equal("Maybe there is a connection between these numbers and the password of the safe.", Subtitle());
    }

    [Fact]
    public void LaptopShowsTheMailsAndTheSecondMakesTheCarKeysUsable()
    {
        BootGame();
        Agent(2.3f);
        Use<UseItem>("Laptop", "").gameObject.AddComponent<E1_R7_GetNoteForCarKeys>();
        var mail = Make<E1_R7_EmailHandler>("LaptopEmailScreen");
        // Each mail part is a Text child of the mail screen, one per language and mail.
        GameObject Part(string name) => Boot.Add(mail.transform, name, typeof(Text));
        (mail.email1Btn_EN, mail.email1Btn_FA, mail.email2Btn_EN, mail.email2Btn_FA) = (Part("Mail1_EN"), Part("Mail1_FA"), Part("Mail2_EN"), Part("Mail2_FA"));
        (mail.email1_EN, mail.email1_FA, mail.email2_EN, mail.email2_FA) = (Part("Text1_EN"), Part("Text1_FA"), Part("Text2_EN"), Part("Text2_FA"));
        mail.transform.localScale = Vector3.zero;
        StandIn.RunSeconds(0.5f);
        TapAndWait();
        // Using the laptop opens the mail screen and hides the inventory button.
        Assert.Equal(One, mail.transform.localScale);
        Assert.Equal(Vector3.zero, GlobalProperties.InventoryButton.transform.localScale);

        mail.ReadEmail1();
        Assert.Equal((One, Vector3.zero), (mail.email1_EN.transform.localScale, mail.email2_EN.transform.localScale));
        // Only the second mail sets global state 7 and plays the bleep; the room-restore test uses
        // state 7 to make the car keys pickup usable.
        Assert.False(State("*", 7));
        mail.ReadEmail2();
        Assert.Equal((Vector3.zero, One), (mail.email1_EN.transform.localScale, mail.email2_EN.transform.localScale));
        Assert.True(State("*", 7) && Playing("FX_Bleep"));
        GlobalProperties.GameController.isInputLocked = true;
        mail.BackButton();
        Assert.Equal(Vector3.zero, mail.transform.localScale);
        // BackButton hides the screen and unlocks input even when it was locked.
        Assert.False(GlobalProperties.GameController.isInputLocked);
    }

    [Fact]
    public void SafeKeypadOpensTheSafeOnItsCode()
    {
        var gameController = BootGame();
        E1_R7_RoomSetting room = null;
        // The room is entered twice; room holds the objects from the second build, which puts the
        // agent on nodes.
        Enter("E1_R7", () => { Room7(); Agent(2.3f); });
        Enter("E1_R7", () => { room = Room7(); AgentOnNodes(2.3f, 0); });
        var keypad = gameController.transform.Find("Canvas/SafeKeypadContainer/Keypad");
        void Press(params int[] digits)
        {
            // Button names follow "Button (d)", so Press(1, 1, 1, 1) taps "Button (1)" four times.
            foreach (var d in digits) keypad.Find($"Buttons/Button ({d})").GetComponent<SafeKeypadButton>().Tap();
        }
        StandIn.RunSeconds(0.5f);
        TapAndWait();
        Assert.Equal(One, keypad.parent.localScale);

        Press(1, 1, 1, 1);
        Assert.True(keypad.Find("ERR").gameObject.activeSelf);
        // Waiting 1.05 seconds lets the error display clear before the next code is typed, as the
        // room-one keypad test shows.
        StandIn.RunSeconds(1.05f);
        Press(2, 0, 5, 4);
        Assert.Equal("OPEN", keypad.Find("LED").GetComponent<Text>().text);
        // The code shows OPEN at once, but the room state is only set after a further delay.
        Assert.False(State("R7", 1));
        var log = new System.IO.StringWriter();
        var stdout = System.Console.Out;
        // Standard output is captured during that delay because the keypad writes "Open Safe"
        // there when it opens the safe, and restored before asserting.
        System.Console.SetOut(log);
        StandIn.RunSeconds(1.05f);
        System.Console.SetOut(stdout);
        Assert.Equal("Open Safe", log.ToString().Trim());
        Assert.True(State("R7", 1));
        Assert.Equal(One, room.safe.GetComponent<Safe>().safeOpen.transform.localScale);
        Assert.Equal(One, room.keyCard.transform.localScale);
        // Opening shows the open safe and the keycard, enables the watch pickup, hides the keypad
        // and shows the save icon.
        Assert.True(room.watch.GetComponent<Pickup>().isEnabled);
        Assert.Equal(Vector3.zero, keypad.parent.localScale);
        Assert.Equal(One, GlobalProperties.SaveGameIcon.transform.localScale);

        ((RectTransform)keypad.parent).screenRect = new Rect(0, 0, 1920, 1080);
        SafeKeypadButton.Show();
        // With the container covering the whole screen, a tap at (100, 100) closes the keypad
        // again.
        StandIn.Tap(100, 100);
        Assert.Equal(Vector3.zero, keypad.parent.localScale);
    }

    [Fact]
    public void LadderSetsItsMasterState()
    {
        BootGame();
        Agent(2);
        var ladder = Make<DoorInteraction>("Ladder", new Vector3(2, 0, 0), typeof(BoxCollider2D));
        (ladder.IsEnabled, ladder.toRoom) = (true, 8);
        ladder.GetComponent<BoxCollider2D>().isTrigger = true;
        Make<E1_R9_UseLadder>("LadderUse").ladderInteraction = ladder;
        StandIn.RunSeconds(0.5f);
        // The ladder use sets global state 6 within 0.7 seconds of the tap.
        TapAndWait(0.7f);
        Assert.True(State("*", 6));
    }
}
