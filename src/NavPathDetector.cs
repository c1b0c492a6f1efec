/*
 * A clickable path segment that turns a click into agent movement. When the click lands on this
 * detector, it records the click on the agent, takes the two nodes nearest to the click, and
 * either turns the agent back toward its origin when it already walks between those nodes or runs
 * path finding to them; it then sets the agent's desiredNode and DestinationNode, which starts
 * NavAgent's own path computation. Double clicks switch the agent to running, and a missed double
 * click clears running only while the agent is still. Click handlers are added in Start and
 * removed in OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Provides a trigger for movement navigation through the scene
/// </summary>
public class NavPathDetector : MonoBehaviour
{
    /// <summary>
    /// End nodes of the segment; the two nearest to a click are taken and indexed, so at least two
    /// are needed.
    /// </summary>
    public NavNode[] nodes;
    bool isDoubleClicked;

    // Start is called before the first frame update
    void Start()
    {
        GlobalProperties.ClickDetector.GameObjectClicked += ClickDetector_GameObjectClicked;
        GlobalProperties.ClickDetector.DoubleClick += ClickDetector_DoubleClick;
        GlobalProperties.ClickDetector.DoubleClickMissed += ClickDetector_DoubleClickMissed;

    }

    private void ClickDetector_DoubleClickMissed(Vector2 worldPosition)
    {
        // An agent that is already moving keeps running.
        if (!GlobalProperties.Agent.canMove)
        {
            GlobalProperties.Agent.isRunning = false;
        }
    }

    private void ClickDetector_DoubleClick(Vector2 worldPosition)
    {


        GlobalProperties.Agent.isRunning = true;
    }

    void OnDestroy()
    {
        try
        {
            GlobalProperties.ClickDetector.GameObjectClicked -= ClickDetector_GameObjectClicked;
            GlobalProperties.ClickDetector.DoubleClick -= ClickDetector_DoubleClick;
            GlobalProperties.ClickDetector.DoubleClickMissed -= ClickDetector_DoubleClickMissed;
        }
        catch
        {

        }
    }

    private void ClickDetector_GameObjectClicked(List<ClickData> clickData, Vector2 worldClickPosition)
    {
        if (GlobalProperties.GameController.isInputLocked)
        {
            return;
        }

        // Every subscribed detector writes the same position here, before checking which one was
        // clicked.
        GlobalProperties.Agent.desiredPosition = worldClickPosition;

        NavNode computedOriginNode = null;
        NavNode computedDestinationNode = null;

        NavNode selectedNode = null;
        // Only the first clicked object that carries a NavPathDetector counts, and only that
        // detector goes on.
        var clicks = clickData.Where(c => c.itemObject.GetComponent<NavPathDetector>() != null).FirstOrDefault();
        if (clicks != null && clicks.itemObject.GetInstanceID() == this.gameObject.GetInstanceID())
        {
            // order them by closest to furtherst
            var selectedNodes = nodes
                .OrderBy(c => c.DistanceTo(worldClickPosition))
                .Take(2)
                .ToList();

            // find destination/origin node
            GlobalProperties.Agent.desiredDetector = this;

            // The getter falls back to originNode, so this holds whenever the agent has an origin.
            if (GlobalProperties.Agent.DestinationNode != null)
            {
                var positionX = worldClickPosition.x;
                var agentX = GlobalProperties.Agent.transform.position.x;
                var originX = GlobalProperties.Agent.originNode.transform.position.x;
                var destinationX = GlobalProperties.Agent.DestinationNode.transform.position.x;

                // Both nearest nodes being the agent's origin and destination means the click lies
                // on the segment it walks; a click behind the agent makes the origin the new
                // target, a click ahead leaves the target unset. Example: origin x 0, destination
                // x 10, agent x 4 and click x 2 target the origin.
                if (selectedNodes.Contains(GlobalProperties.Agent.DestinationNode)
                    && selectedNodes.Contains(GlobalProperties.Agent.originNode))
                {
                    if (positionX >= destinationX && positionX <= originX)
                    {
                        if (positionX <= agentX)
                        {
                            // do nothing
                        }
                        else if (positionX > agentX)
                        {
                            // compute a new destination
                            computedOriginNode = GlobalProperties.Agent.originNode;
                            selectedNode = computedOriginNode;
                        }
                    }
                    else if (positionX >= originX && positionX <= destinationX)
                    {
                        if (positionX <= agentX)
                        {
                            // compute a new path
                            computedOriginNode = GlobalProperties.Agent.originNode;
                            selectedNode = computedOriginNode;
                        }
                        else
                        {
                            // do nothing
                        }
                    }
                    else
                    {
                    }
                }
            }

            // Unset means path finding from the origin to both nearest nodes; the path with at
            // least as many nodes wins, ties going to the nearest node, and its first, second and
            // last entries become origin, next node and desired node. Index 1 needs the chosen
            // path to hold two or more nodes.
            if (computedOriginNode == null)
            {
                var currentPath = NavPathFinder.FindPath(GlobalProperties.Agent.path, GlobalProperties.Agent.originNode, selectedNodes[0]);
                var currentPath2 = NavPathFinder.FindPath(GlobalProperties.Agent.path, GlobalProperties.Agent.originNode, selectedNodes[1]);

                if (currentPath.Count >= currentPath2.Count)
                {
                    computedOriginNode = currentPath.First();
                    computedDestinationNode = currentPath[1];
                    selectedNode = currentPath.Last();
                }
                else
                {
                    computedOriginNode = currentPath2.First();
                    computedDestinationNode = currentPath2[1];
                    selectedNode = currentPath2.Last();
                }

            }
        }

        if (computedOriginNode != null)
        {
            // set new agent direction in case of a failure
            var currentDirection = GlobalProperties.Agent.direction;
            var currentX = GlobalProperties.Agent.transform.position.x;
            var originX = GlobalProperties.Agent.originNode.transform.position.x;

            // keep track of current (or original) origin and desination node
            bool desiredOrigin = computedOriginNode.DoRayCast();
            // Without a next node from path finding, the agent's current destination is tested
            // instead.
            bool desiredDest = computedDestinationNode != null ? computedDestinationNode.DoRayCast() : GlobalProperties.Agent.DestinationNode.DoRayCast();

            // When both nodes see the agent and path finding supplied a next node, that result
            // stays; in every other case the agent's origin becomes the target and its current
            // destination becomes the origin, turning it around.
            if (desiredOrigin && desiredDest)
            {
                // reverse path destination so computaion returns origin and destinations correctly
                // this allows the path computation to receive forwards/backwards positions in a path
                if (computedDestinationNode == null)
                {
                    computedOriginNode = GlobalProperties.Agent.originNode;

                    GlobalProperties.Agent.originNode = GlobalProperties.Agent.DestinationNode;
                }
            }
            else
            {
                // if the path facing the current origin node is not the same as the clicked path, switch to that
                computedOriginNode = GlobalProperties.Agent.originNode;

                GlobalProperties.Agent.originNode = GlobalProperties.Agent.DestinationNode;
            }

            // desiredNode is set first because the DestinationNode setter computes the path toward
            // it.
            GlobalProperties.Agent.desiredNode = selectedNode;
            GlobalProperties.Agent.DestinationNode = computedOriginNode;

            // set direction (must be later than assigining destination node)
            if (GlobalProperties.Agent.DestinationNode.transform.position.x <= GlobalProperties.Agent.transform.position.x)
            {
                GlobalProperties.Agent.direction = GlobalProperties.Direction.Left;
            }
            else if (GlobalProperties.Agent.DestinationNode.transform.position.x >= GlobalProperties.Agent.transform.position.x)
            {
                GlobalProperties.Agent.direction = GlobalProperties.Direction.Right;
            }
        }
    }
}
