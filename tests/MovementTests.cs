/*
 * Exercises the navigation layer end to end: a hand-built four-node path with tappable segments,
 * taps and pointer drags sent through StandIn, and asserts on the agent's animator, position and
 * facing. Path and AgentOnPath are the shared setup. AgentOnPath needs the array from Path because
 * it reads the NavPath from the first node's parent. The other tests build on the same path for UI
 * taps and swipes, door and sensor room loading, trigger events, camera limits and sorting order,
 * each after BootGame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MovementTests : GameTest
{

    /// <summary>Nodes at x = 0, 2, 4, 6 on one path, with a tappable segment between each two.</summary>
    static NavNode[] Path()
    {
        // The name "Path (1)" is the one the door and sensor in the room-loading test look up by
        // pathName, so renaming it breaks that test.
        var path = new GameObject("Path (1)").AddComponent<NavPath>();
        var nodes = Enumerable.Range(0, 4).Select(i => Make<NavNode>($"Node ({i + 1})", new Vector3(2 * i, 0, 0))).ToArray();
        for (var i = 0; i < 4; i++)
        {
            nodes[i].transform.SetParent(path.transform);
            // Each node links only to its index neighbours: node 0 gets [node 1], node 1 gets
            // [node 0, node 2], node 3 gets [node 2], making a single chain with no branches.
            nodes[i].nodes = nodes.Where((n, j) => j == i - 1 || j == i + 1).ToArray();
        }
        for (var i = 0; i < 3; i++)
        {
            // Segment i sits at x = 2i + 1 with width 2, so it spans exactly from node i to node i
            // + 1; segment 2, for example, covers x 4 to 6, which is where the tap at x = 5 lands.
            var segment = Make<NavPathDetector>($"Segment ({i})", new Vector3(2 * i + 1, 0, 0), typeof(BoxCollider2D));
            segment.GetComponent<BoxCollider2D>().size = new Vector2(2, 1);
            segment.nodes = new[] { nodes[i], nodes[i + 1] };
        }
        return nodes;
    }

    static NavAgent AgentOnPath(NavNode[] nodes)
    {
        var agent = Agent(1);
        (agent.originNode, agent.destinationNode, agent.path) = (nodes[0], nodes[1], nodes[0].transform.parent.GetComponent<NavPath>());
        StandIn.RunSeconds(0.5f);
        return agent;
    }

    /// <summary>
    /// The tests treat a Speed of 0 as standing, 1 as walking and 2 as running after a second tap.
    /// </summary>
    static float Speed(NavAgent agent) => agent.animator.GetFloat("Speed");

    [Fact]
    public void TapOnThePathWalksTheAgentAlongTheNodesToTheTappedPoint()
    {
        BootGame();
        var nodes = Path();
        var agent = AgentOnPath(nodes);
        TapWorld(5, 0);
        // The route covers all four nodes in order, as the tapped point lies on the last segment.
        Assert.Equal(nodes, agent.pathNodes);
        Assert.Equal((1f, GlobalProperties.Direction.Right), (Speed(agent), agent.direction));
        StandIn.RunSeconds(1);
        Assert.InRange(agent.transform.position.x, 2.9f, 3.1f);
        StandIn.RunSeconds(2);
        Assert.InRange(agent.transform.position.x, 5, 5.05f);
        Assert.Equal(0, Speed(agent));

        // A second tap on the same point turns the move into a run: Speed becomes 2 and the
        // negative x scale shows the agent facing left.
        TapWorld(0.5f, 0);
        TapWorld(0.5f, 0);
        Assert.Equal(2, Speed(agent));
        Assert.True(agent.transform.localScale.x < 0);
        StandIn.RunSeconds(0.5f);
        Assert.InRange(agent.transform.position.x, 3.3f, 3.7f);
        StandIn.RunSeconds(2);
        Assert.InRange(agent.transform.position.x, 0.45f, 0.5f);
        Assert.Equal(GlobalProperties.Direction.Left, agent.direction);

        // With input locked the tap is ignored and the agent stays where it stopped.
        GlobalProperties.GameController.isInputLocked = true;
        TapWorld(5, 0);
        StandIn.RunSeconds(1);
        Assert.InRange(agent.transform.position.x, 0.45f, 0.5f);
    }

    [Fact]
    public void UnconnectedTargetEndsTheSearchWithTheNodesItCouldReach()
    {
        BootGame();
        var nodes = Path();
        var island = Make<NavNode>("Island", new Vector3(20, 0, 0));
        // FindPath returns the nodes it could reach from nodes[0], in chain order, when the target
        // has no links.
        Assert.Equal(nodes, NavPathFinder.FindPath(null, nodes[0], island));
    }

    [Fact]
    public void UiTapsGoToTheUiFirstAndSwipesAreRaised()
    {
        var gameController = BootGame();
        var nodes = Path();
        var agent = AgentOnPath(nodes);
        var button = Boot.Add(gameController.transform.Find("Canvas"), "HelpButton");
        ((RectTransform)button.transform).screenRect = new Rect(1400, 500, 200, 100);
        var clickDetector = GlobalProperties.ClickDetector;
        List<ClickData> ui = null;
        clickDetector.UIElementClicked += data => ui = data;
        TapWorld(5, 0);
        Assert.Same(button, ui.Single().itemObject);
        Assert.Equal(0, Speed(agent));

        var swipes = "";
        clickDetector.SwipeLeft += () => swipes += "L";
        clickDetector.SwipeRight += () => swipes += "R";
        // Held pointer moves raise swipes by direction: 900 to 1000 is a rightward move (R), 1000
        // to 800 a leftward one (L), giving "RL".
        StandIn.Pointer(900, 100, true);
        StandIn.Frame();
        StandIn.Pointer(1000, 100, true);
        StandIn.Frame();
        StandIn.Pointer(800, 100, true);
        StandIn.Frame();
        StandIn.Pointer(800, 100, false);
        StandIn.Frame();
        Assert.Equal("RL", swipes);
    }

    [Fact]
    public void EnabledDoorLoadsTheRoomWhereTheAgentIsPlacedAndTheScreenFadesIn()
    {
        BootGame();
        var agent = Agent(1);
        var door = Make<DoorInteraction>("Door", new Vector3(1, 0, 0), typeof(BoxCollider2D));
        door.GetComponent<BoxCollider2D>().isTrigger = true;
        (door.toRoom, door.toPosition, door.OriginNode, door.DestinationNode, door.pathName) = (4, new Vector3(2, 0, 0), "Node (2)", "Node (3)", "Path (1)");
        door.agentDirection = GlobalProperties.Direction.Left;
        var generator = Make<E1_R4_StopPowerGeneratorSound>("Generator");
        generator.doors = new[] { door.gameObject };
        GlobalProperties.AudioManager.Play("FX_PowerGenerator");
        StandIn.Frame();
        // The door is still disabled, so the tap loads nothing: the scene stays the splash screen
        // and the generator sound keeps playing.
        TapWorld(1, 0);
        StandIn.RunSeconds(0.5f);
        Assert.Equal("E1_SplashScreen", Scene);
        StandIn.RunSeconds(1);
        Assert.True(Playing("FX_PowerGenerator"));
        door.IsEnabled = true;
        TapWorld(1, 0);
        // The enabled door first plays the agent's Pickup animation, and the room load completes
        // within 0.7 seconds.
        Assert.True(agent.animator.GetBool("Pickup"));
        StandIn.RunSeconds(0.7f);
        Assert.Equal("E1_R4", Scene);
        Assert.Equal(4, GlobalProperties.CurrentRoomNumber);
        Assert.False(Playing("FX_PowerGenerator"));

        agent = Agent(9);
        var nodes = Path();
        var fadedIn = false;
        GlobalProperties.DesolveScreen.FadeInEnded += () => fadedIn = true;
        // RoomAgentPosition places the new agent from the stored door data: at toPosition, facing
        // left, on the named path and between the named nodes.
        new GameObject("Entry").AddComponent<RoomAgentPosition>();
        StandIn.Run(3);
        Assert.Equal(new Vector3(2, 0, 0), agent.transform.position);
        Assert.True(agent.transform.localScale.x < 0);
        Assert.Same(nodes[0].transform.parent.GetComponent<NavPath>(), agent.path);
        Assert.Contains(nodes[1], new[] { agent.originNode, agent.destinationNode });
        Assert.True(fadedIn);
        Assert.Equal(Vector3.zero, GlobalProperties.DesolveScreen.transform.localScale);

        var sensor = Make<NavLoadRoomSensor>("Sensor", new Vector3(4, 0, 0), typeof(BoxCollider2D));
        sensor.roomNumber = 6;
        sensor.GetComponent<BoxCollider2D>().isTrigger = true;
        // The sensor loads room 6 only once the agent stands on it; with the agent at x = 2 it
        // does nothing.
        StandIn.Run(3);
        Assert.Equal("E1_R4", Scene);
        agent.transform.position = new Vector3(4, 0, 0);
        StandIn.Run(3);
        Assert.Equal("E1_R6", Scene);
        Assert.Equal("Path (1)", GlobalProperties.EntryPathName);
    }

    [Fact]
    public void TriggersCameraAndSortingFollowTheAgent()
    {
        BootGame();
        var agent = Agent(0, 0);
        var trigger = Make<NavTrigger>("Trigger", new Vector3(3, 0, 0));
        (trigger.target, trigger.distance) = (agent.gameObject, 1);
        string events = "";
        trigger.Triggered += () => events += "T";
        trigger.TargetLost += () => events += "L";
        // The first frame reports TargetLost because the agent at x = 0 is 3 units away, beyond
        // the distance of 1; each later crossing raises one event even over several frames, giving
        // "LTLT".
        StandIn.Frame();
        agent.transform.position = new Vector3(2.5f, 0, 0);
        StandIn.Run(2);
        agent.transform.position = new Vector3(0, 0, 0);
        StandIn.Frame();
        agent.transform.position = new Vector3(2.5f, 0, 0);
        StandIn.Frame();
        Assert.Equal("LTLT", events);

        var camera = Camera.main.gameObject.AddComponent<CameraFollow>();
        (camera.target, camera.xMin, camera.xMax, camera.yMin, camera.yMax, camera.maxSize) = (agent.gameObject, -10, 2, -1, 1, 4);
        Set(camera, "followSpeed", 2f);
        var zoomed = 0;
        camera.OnCameraHasMaxZoomSize += () => zoomed++;
        StandIn.RunSeconds(5);
        // The agent is at x = 2.5 but xMax is 2, so the camera stops just under the clamp;
        // reaching maxSize 4 raises the zoom event once.
        Assert.InRange(camera.transform.position.x, 1.99f, 2);
        Assert.Equal((4f, 1), (Camera.main.orthographicSize, zoomed));

        var mask = Make<NavObstacleMask>("ObstacleMask");
        (mask.obstacle, mask.behindLayerOrder, mask.inFrontLayerOrder) = (new GameObject("Table"), 3, 8);
        StandIn.Frame();
        // The agent at y = 0 gets the mask's inFrontLayerOrder 8, and at y = 1 its
        // behindLayerOrder 3.
        Assert.Equal(8, agent.GetComponent<MeshRenderer>().sortingOrder);
        agent.transform.position = new Vector3(2.5f, 1, 0);
        StandIn.Frame();
        Assert.Equal(3, agent.GetComponent<MeshRenderer>().sortingOrder);

        var gate = Make<NavLayerOrderGate>("Gate", agent.transform.position, typeof(BoxCollider2D));
        (gate.layer, gate.order) = (agent.navPathDetector, 11);
        gate.GetComponent<BoxCollider2D>().isTrigger = true;
        gate.gameObject.AddComponent<AnimationTriggerDebug>();
        agent.animator.speed = 0.2f;
        // Inside the gate the sorting order keeps the mask's 3 rather than the gate's 11, and the
        // animator speed set to 0.2 is back to 1 after three frames.
        StandIn.Run(3);
        Assert.Equal(3, agent.GetComponent<MeshRenderer>().sortingOrder);
        Assert.Equal(1, agent.animator.speed);
    }
}
