/*
 * Checks the save file round trip and the room setting scripts that rebuild each room from saved
 * states. SaveGame writes into the controller's folder, StandIn.Reset plus BootIn gives a fresh
 * controller over the same folder, and LoadGame reads it back, returning false on input it cannot
 * use. The room tests enter a room once to see its defaults, mark states as changed through Room,
 * then enter again to see the restored scene. States lists are indexed from 0 while State takes
 * Ids from 1, so States[1] of "*" is global state 2.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveRoomTests : GameTest
{

    /// <summary>
    /// The folder is set before any SaveGame or LoadGame call in these tests.
    /// </summary>
    static GameController BootIn(string folder)
    {
        var gameController = BootGame();
        gameController.folder = folder;
        return gameController;
    }

    [Fact]
    public void SaveWritesTheGameAndAFreshControllerLoadsItBack()
    {
        // A fresh folder per run; file is the exact save path the controller uses inside it.
        var folder = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid());
        var file = Path.Combine(folder, GameGlobalProperties.Episode1_SaveGameFileNameWithExtension);
        var gameController = BootIn(folder);
        // With the SaveGameIcon object destroyed, SaveGame writes no file, as the assert shows.
        Destroy("SaveGameIcon");
        AgentOnNodes();
        StandIn.Frame();
        gameController.SaveGame();
        Assert.False(File.Exists(file));

        StandIn.Reset();
        gameController = BootIn(folder);
        AgentOnNodes();
        // Room 7, two items and global state 2 are the values the load below must bring back.
        GlobalProperties.CurrentRoomNumber = 7;
        GlobalProperties.Inventory.AddItem("E1R1Knife");
        GlobalProperties.Inventory.AddItem("E1R8BlackLight");
        Room("*").States[1].IsChanged = true;
        gameController.SaveGame();
        var icon = GlobalProperties.SaveGameIcon;
        Assert.True(File.Exists(file));
        Assert.Equal(One, icon.transform.localScale);
        // The save icon stays visible for about two seconds and is then hidden.
        StandIn.RunSeconds(2.1f);
        Assert.Equal(Vector3.zero, icon.transform.localScale);
        // With folder pointing at the save file itself, SaveGame does not show the icon.
        gameController.folder = file;
        gameController.SaveGame();
        Assert.Equal(Vector3.zero, icon.transform.localScale);

        StandIn.Reset();
        gameController = BootIn(folder);
        // Loading opens the saved room's scene, E1_R7, on the next frame and restores the items in
        // their saved order.
        Assert.True(gameController.LoadGame());
        StandIn.Frame();
        Assert.Equal("E1_R7", Scene);
        Assert.Equal(new[] { "E1R1Knife", "E1R8BlackLight" }, GlobalProperties.Inventory.items.Select(i => i.serial));
        Assert.True(State("*", 2));
        Assert.Equal(new object[] { false, 5, 12 }, Room("*").States[3].Values);
        Assert.Equal(new Vector3(3, -1, 0), GlobalProperties.EntryRoomPosition);
        Assert.Equal(("Node (3)", "Node (4)", GlobalProperties.Direction.Left),
            (GlobalProperties.EntryOriginNode, GlobalProperties.EntryDestinationNode, GlobalProperties.EntryDirection));
        // A SaveGameAction makes AllowPickup true within one frame.
        new GameObject().AddComponent<SaveGameAction>();
        StandIn.Frame();
        Assert.True(GlobalProperties.AllowPickup);

        AgentOnNodes();
        // The finished flag is saved and then reset before loading, so E1_Ending comes from the
        // file, not from the live controller.
        gameController.isGameFinished = true;
        gameController.SaveGame();
        gameController.isGameFinished = false;
        Assert.True(gameController.LoadGame());
        StandIn.Frame();
        Assert.Equal("E1_Ending", Scene);

        // A save whose state values hold a System.Version is written with BinaryFormatter;
        // LoadGame rejects it and returns false.
        var foreign = new SaveGame { RoomSettings = new() { new RoomSetting { States = { new RoomState { Values = { new Version(1, 0) } } } } }, InventoryItemSerials = new() };
        using (var stream = File.Create(file)) new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, foreign);
        Assert.False(gameController.LoadGame());

        // A blank file name makes LoadGame return false, and so does the real name once the folder
        // is deleted; the name is restored so only the missing file explains the last false.
        gameController.saveFileName = " ";
        Assert.False(gameController.LoadGame());
        Directory.Delete(folder, true);
        gameController.saveFileName = GameGlobalProperties.Episode1_SaveGameFileName;
        Assert.False(gameController.LoadGame());
    }

    static void Destroy(string name) => UnityEngine.Object.Destroy(GameObject.Find(name));

    [Fact]
    public void GlobalUiShowsAndPickUpsFollowTheBackPack()
    {
        var gameController = BootGame();
        // The saved R1 setting has a single unchanged state, Id 3; while it is unchanged
        // SetGlobalUI disallows pickups and shows the inventory button and using slot at the sizes
        // asserted.
        gameController.SaveRoomSetting(new RoomSetting { RoomName = "R1", States = { new RoomState { Id = 3 } } });
        gameController.SetGlobalUI();
        Assert.False(GlobalProperties.AllowPickup);
        Assert.Equal(new Vector3(1.200049f, 1.200049f, 1.200049f), GlobalProperties.InventoryButton.transform.localScale);
        Assert.Equal(One, GlobalProperties.UsingSlot.transform.localScale);

        // Marking that state changed lets SetGlobalUI allow pickups.
        Room("R1").States[0].IsChanged = true;
        gameController.SetGlobalUI();
        Assert.True(GlobalProperties.AllowPickup);
    }

    [Fact]
    public void RoomOneStartsTheCutSceneFirstAndHidesPickedItemsOnReentry()
    {
        BootGame();
        Room1Setting room = null;
        Enter("E1_R1", () => room = Room1());
        // First entry creates five room states with Ids 1 to 5, keeps the agent disabled for the
        // cut scene, plays the background music and shows the knife.
        Assert.Equal(Enumerable.Range(1, 5), Room("R1").States.Select(s => s.Id));
        Assert.False(GlobalProperties.Agent.isEnabled);
        Assert.True(Playing("Music_Background"));
        Assert.Equal(One, GameObject.Find("Knife").transform.localScale);

        // Ids 2 and 4 are the states the cut scene sets when the knife is taken and when play
        // switches to gameplay; with both changed the knife is hidden, the crowbar shown and the
        // cut scene skipped.
        Room("R1").States[1].IsChanged = Room("R1").States[3].IsChanged = true;
        Enter("E1_R1", () => room = Room1());
        Assert.Equal(Vector3.zero, GameObject.Find("Knife").transform.localScale);
        Assert.Equal(One, GameObject.Find("Crowbar").transform.localScale);
        Assert.True(GlobalProperties.Agent.isEnabled);
        Assert.False(room.playableCutScene.activeSelf);
    }

    [Fact]
    public void RoomTwoOpensTheDisposalDoorOnceTheKeyCardWasUsed()
    {
        BootGame();
        DoorInteraction door = null;
        // Called by each Enter, so door refers to the newly built door.
        void Build()
        {
            door = Make<DoorInteraction>("DisposalRoomDoor", default, typeof(UseItem), typeof(E1_R2_DisposalRoomDoor));
            Make<E1_R2_RoomSetting>("Room2_Setting").disposalRoomDoor = door.gameObject;
        }
        Enter("E1_R2", Build);
        Assert.False(State("R2", 1) || door.IsEnabled);

        // Index 7 is global state 8, which the keycard use sets; with it changed the room sets its
        // state 1 and enables the disposal door.
        Room("*").States[7].IsChanged = true;
        Enter("E1_R2", Build);
        Assert.True(State("R2", 1) && door.IsEnabled);
    }

    [Fact]
    public void RoomThreeRestoresTheHoseToolboxAndVan()
    {
        BootGame();
        Room3_Setting room = null;
        Enter("E1_R3", () => room = Room3());
        Assert.Equal(4, Room("R3").States.Count);
        Assert.Equal(Vector3.zero, room.car_hose.transform.localScale);
        Assert.Equal(-4, room.vanAnimated.transform.position.x);

        // Every state but Id 2 is marked changed: the hose use counts as satisfied, the hose
        // shows, the toolbox is hidden, the van stands at x 9 and the trap door is enabled.
        Room("R3").States.ForEach(s => s.IsChanged = s.Id != 2);
        Enter("E1_R3", () => room = Room3());
        Assert.True(room.car.GetComponents<UseItem>().First(u => u.itemSerial == "E1R6Hose").IsSatisfied);
        Assert.Equal(new Vector3(11.38035f, 11.38035f, 11.38035f), room.car_hose.transform.localScale);
        Assert.Equal(Vector3.zero, room.toolBox.transform.localScale);
        Assert.Equal(9, room.vanAnimated.transform.position.x);
        Assert.True(room.trapDoorInteraction.IsEnabled);
    }

    [Fact]
    public void RoomsFourSixEightAndNineHidePickedItemsAndLightUpWithThePower()
    {
        BootGame();
        var pickups = new Pickup[5];
        GameObject lights4 = null, lights6 = null;
        DoorInteraction door = null;
        void Build()
        {
            var room4 = Make<E1_R4_RoomSetting>("Room4_Setting");
            (room4.gasCan, room4.lights, room4.smoke) = (Item<Pickup>("GasCan", "E1R4GasCan").GetComponent<Item>(), lights4 = new GameObject("Lights4"), Make<ParticleSystem>("Smoke"));
            pickups[0] = room4.gasCan.GetComponent<Pickup>();
            var room6 = Make<R1_R6_RoomSetting>("Room6_Setting");
            (room6.hose, room6.lights) = ((pickups[1] = Item<Pickup>("Hose", "E1R6Hose")).gameObject, lights6 = new GameObject("Lights6"));
            door = Make<DoorInteraction>("LeftDoor", default, typeof(E1_R6_UseCrowbarOnDoor), typeof(E1_R6_LeftDoorControl));
            room6.door = door.gameObject;
            var room8 = Make<E1_R8_RoomSetting>("Room8_Setting");
            (room8.password, room8.adapter, room8.lights) = (Item<Pickup>("Password", "E1R8Password").gameObject, Item<Pickup>("Adapter", "E1R8Adapter").gameObject, new GameObject("Lights8"));
            (room8.blackLight, room8.carKeysPickup) = ((pickups[2] = Item<Pickup>("BlackLight", "E1R8BlackLight")).gameObject, pickups[3] = Item<Pickup>("CarKeys", "E1R8CarKeys"));
            Make<E1_R9_RoomSetting>("Room9_Setting").handGunPickup = pickups[4] = Item<Pickup>("HandGun", "E1R9HandGun");
        }
        Enter("E1_R4", Build);
        // The four room settings create 1, 2, 4 and 1 states respectively on first entry.
        Assert.Equal((1, 2, 4, 1), (Room("R4").States.Count, Room("R6").States.Count, Room("R8").States.Count, Room("R9").States.Count));
        Assert.Equal(Vector3.zero, lights4.transform.localScale);
        Assert.False(door.IsEnabled || pickups[3].isEnabled);
        // Before the power and the mail, the car keys pickup is disabled and untagged.
        Assert.Equal("", pickups[3].tag);

        foreach (var room in new[] { "R4", "R6", "R8", "R9" }) Room(room).States.ForEach(s => s.IsChanged = true);
        // Global states 2 and 7, set by the generator and the second mail, are marked along with
        // every state of the four rooms.
        Room("*").States[1].IsChanged = Room("*").States[6].IsChanged = true;
        Enter("E1_R4", Build);
        Assert.All(pickups, p => Assert.Equal(Vector3.zero, p.transform.localScale));
        Assert.Equal(One, lights4.transform.localScale);
        Assert.Equal(One, lights6.transform.localScale);
        Assert.True(Playing("FX_PowerGenerator"));
        // The restore enables the left door while disabling its crowbar control, and the car keys
        // become an enabled Interactable pickup.
        Assert.True(door.IsEnabled && pickups[3].isEnabled);
        Assert.False(door.GetComponent<E1_R6_LeftDoorControl>().IsEnabled);
        Assert.Equal("Interactable", pickups[3].tag);
    }

    [Fact]
    public void RoomFiveAutosavesOnceAndOpensTheGateOnReentry()
    {
        BootGame();
        E1_R5_RoomSetting room = null;
        Enter("E1_R5", () => { room = Room5(); AgentOnNodes(); });
        Assert.Equal(6, Room("R5").States.Count);
        // First entry into room five sets global states 5 and 8 and shows the save icon.
        Assert.True(State("*", 5) && State("*", 8));
        Assert.Equal(One, GlobalProperties.SaveGameIcon.transform.localScale);
        Assert.Equal(One, room.gateBlock.transform.localScale);
        Assert.False(room.corpseUseItem.IsEnabled);

        // Indexes 5 and 4 are room states 6 and 5; with both changed the gate is restored fully
        // open, its block hidden and the corpse use enabled.
        Room("R5").States[5].IsChanged = Room("R5").States[4].IsChanged = true;
        Enter("E1_R5", () => room = Room5());
        Assert.Equal(room.gate.OpenY, room.gate.mask.transform.localPosition.y);
        Assert.Equal(E1_R5_Gate.State.Open, room.gate.gateState);
        Assert.Equal(Vector3.zero, room.gateBlock.transform.localScale);
        Assert.True(room.corpseUseItem.IsEnabled);
    }

    [Fact]
    public void RoomSevenShowsTheOpenSafeWithKeyCardAndWatch()
    {
        BootGame();
        E1_R7_RoomSetting room = null;
        Enter("E1_R7", () => room = Room7());
        var safe = room.safe.GetComponent<Safe>();
        Assert.Equal(4, Room("R7").States.Count);
        Assert.Equal(Vector3.zero, safe.safeOpen.transform.localScale);
        Assert.Equal(Vector3.zero, room.keyCard.transform.localScale);

        // Index 0 is room state 1, the one the safe code sets; re-entry shows the open safe with
        // the keycard and watch as enabled pickups.
        Room("R7").States[0].IsChanged = true;
        Enter("E1_R7", () => room = Room7());
        safe = room.safe.GetComponent<Safe>();
        Assert.Equal(One, safe.safeOpen.transform.localScale);
        Assert.Equal(One, room.keyCard.transform.localScale);
        Assert.Equal(One, room.watch.transform.localScale);
        Assert.True(room.keyCard.GetComponent<Pickup>().isEnabled && room.watch.GetComponent<Pickup>().isEnabled);
        // CloseSafe hides the watch again.
        safe.CloseSafe();
        Assert.Equal(Vector3.zero, room.watch.transform.localScale);
    }
}
