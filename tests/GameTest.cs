using System;
using System.Linq;
using System.IO;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and the game's statics as a fresh start has them, and
/// builds only the objects its job's scripts look up.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly string SavePath = GameGlobalProperties.Episode1_SaveGamePath;
    protected static readonly Vector3 One = new Vector3(1, 1, 1);
    readonly bool hadSave = File.Exists(SavePath);

    protected GameTest()
    {
        StandIn.Reset();
        GlobalProperties.EntryRoomPosition = null;
        GlobalProperties.EntryOriginNode = GlobalProperties.EntryDestinationNode = GlobalProperties.EntryPathName = null;
        GlobalProperties.CurrentRoomNumber = 0;
        GlobalProperties.AllowPickup = false;
        KeypadButton.accessGranted = SafeKeypadButton.accessGranted = false;
        KeypadButton.canTap = SafeKeypadButton.canTap = true;
        GameController.canBeSkipped = true;
    }

    /// <summary>A save the test made at the episode's save path (directly or by an autosave) is removed.</summary>
    public void Dispose()
    {
        if (!hadSave && File.Exists(SavePath)) File.Delete(SavePath);
    }

    protected void MakeSaveFile(byte[] content)
    {
        Assert.False(hadSave, "a save file is already on this machine");
        Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
        File.WriteAllBytes(SavePath, content);
    }

    /// <summary>
    /// The boot scene, woken and run for one frame as the game starts, behind its device check; the
    /// scene it loads holds only its camera, where a test builds what its job's scripts look up.
    /// </summary>
    protected static GameController BootGame()
    {
        global::Boot.Build();
        UnityEngine.Object.FindObjectOfType<CheckIMEI>().gameObject.SetActive(false);
        StandIn.Frame();
        global::Boot.MainCamera();
        return GlobalProperties.GameController;
    }

    protected static T Make<T>(string name, Vector3 position = default, params Type[] more) where T : Component
    {
        var go = new GameObject(name, more);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    /// <summary>The player as a room scene holds it: tagged NavAgent, with its two detector boxes.</summary>
    protected static NavAgent Agent(float x, float y = 0)
    {
        NavAgent agent = null;
        StandIn.Build(() =>
        {
            var go = new GameObject("Player", typeof(Animator), typeof(MeshRenderer), typeof(SkeletonAnimator), typeof(Player), typeof(Rigidbody2D)) { tag = "NavAgent" };
            go.transform.position = new Vector3(x, y, 0);
            agent = go.AddComponent<NavAgent>();
            agent.navPathDetector = Child(go.transform, "NavPathDetector", new Vector2(0.2f, 2));
            agent.collisionTrigger = Child(go.transform, "CollisionTrigger", new Vector2(0.2f, 2));
        });
        return agent;
    }

    /// <summary>The player between two nodes, as a save reads it.</summary>
    protected static NavAgent AgentOnNodes(float x = 3, float y = -1)
    {
        var agent = Agent(x, y);
        (agent.originNode, agent.destinationNode, agent.direction) = (Make<NavNode>("Node (3)"), Make<NavNode>("Node (4)"), GlobalProperties.Direction.Left);
        return agent;
    }

    protected static GameObject Child(Transform parent, string name, Vector2 box)
    {
        var go = new GameObject(name, typeof(BoxCollider2D));
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<BoxCollider2D>().size = box;
        return go;
    }

    /// <summary>A touch at a world point of the main camera.</summary>
    protected static void TapWorld(float x, float y)
    {
        var c = Camera.main;
        var unit = Screen.height / 2f / c.orthographicSize;
        StandIn.Tap(Screen.width / 2f + (x - c.transform.position.x) * unit, Screen.height / 2f + (y - c.transform.position.y) * unit);
    }

    /// <summary>Sets a serialized field as the scene file would.</summary>
    protected static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>Loads a room scene, builds its camera and objects as the scene holds them and runs their Start.</summary>
    protected static void Enter(string scene, Action build)
    {
        SceneManager.LoadScene(scene);
        StandIn.Frame();
        StandIn.Build(() =>
        {
            global::Boot.MainCamera();
            build();
        });
        StandIn.Frame();
    }

    protected static T Item<T>(string name, string serial, Vector3 position = default) where T : Component
    {
        var item = Make<Item>(name, position, typeof(BoxCollider2D));
        item.serial = serial;
        item.inventorySprite = global::Boot.Blank(serial);
        return item.gameObject.AddComponent<T>();
    }

    /// <summary>Room 1: the player hanging in the playable cut-scene, the three items and the keypad door.</summary>
    protected static Room1Setting Room1()
    {
        var agent = Agent(0, -1);
        var player = agent.gameObject.AddComponent<E1_R0_Player>();
        (player.player, player.knife) = (agent.gameObject, Item<Pickup>("Knife", "E1R1Knife").gameObject);
        Item<Pickup>("Crowbar", "E1R1Crowbar");
        Item<BackPack>("BackPack", "E1R1BackPack").gameObject.AddComponent<Pickup>();
        var gameplay = Make<E1_R0_Gameplay>("PlayableCutScene");
        (gameplay.player, gameplay.rope) = (agent.gameObject, new GameObject("Rope"));
        var room = Make<Room1Setting>("Room1_Setting");
        room.playableCutScene = gameplay.gameObject;
        room.door = new GameObject("Door", typeof(BoxCollider2D), typeof(DoorInteraction), typeof(UseKeypad), typeof(UseCrowbarOnDoor), typeof(InteractionManager));
        room.door.transform.position = new Vector3(0, -1, 0);
        return room;
    }

    /// <summary>Room 3: the car with its hose and gas can, the toolbox, the van and the trap door.</summary>
    protected static Room3_Setting Room3()
    {
        var car = Make<CarInteractionManager>("Car", new Vector3(2, 0, 0), typeof(BoxCollider2D));
        foreach (var serial in new[] { "E1R6Hose", "E1R4GasCan" })
        {
            var use = car.gameObject.AddComponent<UseItem>();
            (use.itemSerial, use.distance, use.IsEnabled, use.animationTag) = (serial, 0.5f, true, "Action");
        }
        (car.car_hose, car.car_hose_can) = (new GameObject("CarHose"), new GameObject("CarHoseCan"));
        var room = Make<Room3_Setting>("Room3_Setting");
        (room.car, room.car_hose, room.carInteractionManager) = (car.gameObject, car.car_hose, car);
        (room.toolBox, room.vanAnimated, room.vanFinalPositionMarker) = (Item<Pickup>("ToolBox", "E1R3ToolBox").gameObject, new GameObject("Van", typeof(Animator)), new GameObject("VanFinal"));
        room.vanStartPosition = new Vector3(-4, 0, 0);
        room.vanFinalPositionMarker.transform.position = new Vector3(9, 0, 0);
        room.trapDoorInteraction = Make<DoorInteraction>("TrapDoor");
        return room;
    }

    /// <summary>Room 7: the laptop, the lights and the safe with the key card and the watch in it.</summary>
    protected static E1_R7_RoomSetting Room7()
    {
        var safe = Make<Safe>("Safe", new Vector3(2, 0, 0), typeof(BoxCollider2D), typeof(UseItem));
        (safe.GetComponent<UseItem>().IsEnabled, safe.GetComponent<UseItem>().animationTag, safe.GetComponent<UseItem>().distance) = (true, "Action", 0.5f);
        (safe.safeOpen, safe.keyCard, safe.watch) = (new GameObject("SafeOpen"), Item<Pickup>("KeyCard", "E1R7KeyCard").gameObject, Item<Pickup>("Watch", "E1R7Watch").gameObject);
        var room = Make<E1_R7_RoomSetting>("Room7_Setting");
        (room.laptop, room.laptopUseItem, room.lights, room.safe) = (new GameObject("Laptop", typeof(Animator)), Make<UseItem>("LaptopUse"), new GameObject("Lights7"), safe.gameObject);
        (room.keyCard, room.watch) = (safe.keyCard, safe.watch);
        return room;
    }

    /// <summary>Room 5's acid machine: fuse box puzzle, gate, corpse, acid tube and the room script.</summary>
    protected static E1_R5_RoomSetting Room5()
    {
        var puzzle = Make<E1_R5_FuseBoxPuzzle>("FuseBoxPuzzle");
        GameObject Part(string name) => new GameObject(name, typeof(Animator));
        (puzzle.fuseBoxPuzzle, puzzle.fuseBoxBackground, puzzle.fuseBoxDoor, puzzle.fuseBoxFrame, puzzle.backButton, puzzle.toolbox) =
            (Part("FuseBox"), Part("FuseBoxBackground"), Part("FuseBoxDoor"), Part("FuseBoxFrame"), Part("BackButton"), Part("Toolbox"));
        (puzzle.plierSelector, puzzle.screwDriverSelector) = (Part("PliersSelector"), Part("ScrewDriverSelector"));
        puzzle.fuseBoxScale = new Vector3(1, 1, 1);
        puzzle.doorScrews = new[] { "ScrewTL", "ScrewTR", "ScrewBR", "ScrewBL" }.Select(Part).ToArray();
        puzzle.wires = new[] { "Blue1", "Yellow1", "Green1", "Green2", "Yellow2", "Blue2" }.Select(n => { Part(n + "_CUT"); return Part(n); }).ToArray();
        var door = Make<E1_R5_FuseBoxDoor>("FuseBoxDoorInRoom");
        (door.open, door.closed, puzzle.fuseBoxDoorInEnvironment) = (Part("FuseBoxOpen"), Part("FuseBoxClosed"), door.gameObject);

        var tube = Make<E1_R5_AcidTube>("AcidTube");
        (tube.puzzle, tube.liquid, tube.maximumSize, puzzle.tube) = (puzzle, Part("Acid"), 2, tube);
        (tube.liquid.transform.parent, puzzle.acid) = (tube.transform, tube.liquid);
        puzzle.gate = Make<E1_R5_Gate>("Gate");
        (puzzle.gate.mask, puzzle.gate.OpenY) = (Part("GateMask"), 3.5f);
        puzzle.gate.mask.transform.localPosition = new Vector3(0, puzzle.gate.ClosedY, 0);
        puzzle.corpseUseItem = Make<UseItem>("Corpse", new Vector3(6, 0, 0), typeof(BoxCollider2D));
        puzzle.corpseUseItem.gameObject.AddComponent<E1_R5_Corpse>();

        var room = Make<E1_R5_RoomSetting>("Room5_Setting");
        (room.puzzle, room.fuseBoxFrame, room.trapDoor, room.corpseUseItem) = (puzzle, puzzle.fuseBoxFrame, Part("TrapDoor"), puzzle.corpseUseItem);
        (room.gate, room.gateBlock, room.acidTube) = (puzzle.gate, Part("GateBlock"), tube);
        return room;
    }

    /// <summary>Puts an item of the inventory in the using slot, as choosing its tile does.</summary>
    protected static ItemSlot Hold(string serial)
    {
        GlobalProperties.Inventory.AddItem(serial);
        GlobalProperties.Inventory.tileImages.First(t => t.GetComponent<ItemSlot>().item?.serial == serial).GetComponent<ItemSlot>().UseItem();
        return GlobalProperties.UsingSlot;
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static AudioSource Source(string sound) =>
        GlobalProperties.AudioManager.fx.Concat(GlobalProperties.AudioManager.musics).First(s => s.name == sound).source;

    protected static bool Playing(string sound) => Source(sound).isPlaying;

    protected static RoomSetting Room(string name) => GlobalProperties.GameController.FindRoomSetting(name);

    protected static bool State(string room, int id) => Room(room).States.Find(s => s.Id == id).IsChanged;

    protected static string Subtitle() => GameObject.Find("SubtitleContainer")?.GetComponentInChildren<UnityEngine.UI.Text>()?.text;
}
