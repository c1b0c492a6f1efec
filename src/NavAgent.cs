/*
 * Moves the agent along a chain of NavNodes. A click handled by NavPathDetector fills
 * desiredPosition, desiredDetector and desiredNode and then assigns DestinationNode; the setter
 * starts movement and computes a path from originNode to desiredNode, which Navigate walks one
 * node at a time. Update slides the agent toward the current destination each frame and stops it
 * once it passes the clicked x on the clicked segment, while NavNode.FixedUpdate calls Navigate or
 * Stop when the agent reaches a node. Stop swaps originNode and destinationNode, and each public
 * entry point returns early when isEnabled is false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Controls movement and state of an agent (usually the player)
/// </summary>
public class NavAgent : MonoBehaviour
{
    public enum AgentState
    {
        None = 0,
        Walking = 1,
        Running = 2,
        Stopped = 3,
    }

    /// <summary>
    /// World units per second; Update multiplies by Time.deltaTime, so walkSpeed 2 at a 0.02 s
    /// frame moves the agent 0.04 units.
    /// </summary>
    public float walkSpeed = 2.0f;
    public float runSpeed = 3.0f;
    public float doubleTapThreshold = 0.3f;
    public bool isEnabled = true;
    /// <summary>
    /// Set by NavPathDetector on a double click; selects runSpeed over walkSpeed and an animator
    /// Speed of 2 instead of 1.
    /// </summary>
    internal bool isRunning;
    internal AgentState state = AgentState.Stopped;

    public GlobalProperties.Direction direction;
    public NavPath path;

    public GameObject navPathDetector;
    public GameObject collisionTrigger;
    /// <summary>
    /// Created in Start, so OnDestinationChanged needs Start to have run; holds the computed path
    /// sorted by node TimeStamp.
    /// </summary>
    internal List<NavNode> pathNodes;
    public NavNode originNode;
    public NavNode destinationNode;
    internal NavPathDetector desiredDetector;
    /// <summary>
    /// Clicked world position; Update stops the agent once its x reaches this value in the facing
    /// direction.
    /// </summary>
    internal Vector2 desiredPosition;
    /// <summary>
    /// Final target of path finding; OnDestinationChanged reads it, so it has to be set before
    /// DestinationNode is assigned.
    /// </summary>
    internal NavNode desiredNode;
    internal bool canMove;
    /// <summary>
    /// Index into pathNodes of the next node to head for; reset to 0 whenever a new path is
    /// computed.
    /// </summary>
    internal int destinationNodeIndex;
    internal float defaultAnimatorSpeed;

    /// <summary>
    /// Flips the sprite by the sign of localScale.x, keeping its magnitude; any direction other
    /// than Left or Right leaves the scale unchanged, and the direction field is not touched.
    /// </summary>
    internal void SetDirection(GlobalProperties.Direction newDirection)
    {
        var scale = transform.localScale;
        if (newDirection == GlobalProperties.Direction.Left)
        {
            scale.x = -Mathf.Abs(scale.x);
        }
        else if (newDirection == GlobalProperties.Direction.Right)
        {
            scale.x = Mathf.Abs(scale.x);
        }
        transform.localScale = scale;
    }

    internal Animator animator
    {
        get
        {
            // Fetched with GetComponent on every access, so it is null when the object has no
            // Animator.
            return GetComponent<Animator>();
        }
    }

    public NavNode DestinationNode
    {
        get
        {
            // Falls back to originNode lazily, so readers do not get null while an origin exists.
            if (destinationNode == null)
            {
                destinationNode = originNode;
            }

            return destinationNode;
        }

        set
        {
            if (value != null)
            {
                destinationNode = value;
                // Move runs before path computation, so canMove and the animator speed are already
                // set even if no path is found.
                Move();
                OnDestinationChanged(value);
            }
            else
            {
                // Null means staying put: the destination becomes the origin, so the swap inside
                // Stop leaves both on the same node.
                destinationNode = originNode;
                Stop();
            }
        }
    }

    private void Move()
    {
        if (!isEnabled)
        {
            return;
        }
        
        canMove = true;
        if (animator != null)
        {
            animator.SetFloat("Speed", isRunning ? 2 : 1);
        }
    }

    private void OnDestinationChanged(NavNode value)
    {
        if (!isEnabled)
        {
            return;
        }
        
        if (originNode == null || destinationNode == null)
        {
            return;
        }

        // compute path
        var computedPath = NavPathFinder.FindPath(path, originNode, desiredNode);
        // The path runs to desiredNode, not to the assigned value; a null or empty result leaves
        // the previous pathNodes and index untouched.
        if (computedPath != null && computedPath.Count > 0)
        {
            pathNodes.Clear();
            pathNodes.AddRange(computedPath);
            // Reorders by the time each node was stamped when added to a list, and replaces
            // pathNodes with a new list.
            pathNodes = pathNodes.OrderBy(c => c.TimeStamp).ToList();
            destinationNodeIndex = 0;

            Navigate();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        pathNodes = new List<NavNode>();
        desiredPosition = transform.position;

        if (animator != null)
        {
            defaultAnimatorSpeed = animator.speed;
        }

        // Screen clicks only update the facing while moving; OnDestroy removes this handler again.
        GlobalProperties.ClickDetector.ScreenClicked += ClickDetector_ScreenClicked;
    }

    void OnDestroy()
    {
        try
        {
            // Exceptions are swallowed so destruction of the agent continues.
            GlobalProperties.ClickDetector.ScreenClicked -= ClickDetector_ScreenClicked;
        }
        catch
        {

        }
    }

    private void ClickDetector_ScreenClicked(Vector2 clickPosition)
    {
        if (!isEnabled)
        {
            return;
        }
        
        // Only the direction field changes, not the sprite scale; Update uses it to decide which
        // side of the clicked x counts as passed, and an equal x keeps the previous direction.
        if (canMove)
        {
            if (clickPosition.x < transform.position.x)
            {
                direction = GlobalProperties.Direction.Left;
            }
            else if (clickPosition.x > transform.position.x)
            {
                direction = GlobalProperties.Direction.Right;
            }
        }
    }

    internal void Stop()
    {
        canMove = false;
        
        // Swap so the node the agent was heading to becomes its origin: walking from A to B, Stop
        // leaves originNode B and destinationNode A.
        var currentOrigin = originNode;
        originNode = destinationNode;
        destinationNode = currentOrigin;

        if (animator != null)
        {
            animator.SetFloat("Speed", 0.0f);
        }
    }

    public void Navigate()
    {
        if (!isEnabled)
        {
            return;
        }
        
        // Fewer than two nodes is no real path, so the agent is parked on its origin.
        if (pathNodes != null && pathNodes.Count > 1)
        {
            if (destinationNodeIndex < pathNodes.Count)
            {
                // A node where the agent already stands is skipped. Example: path A, B, C with
                // origin A and index 0 gives index 1 and destination B; on reaching B, NavNode
                // sets origin B and calls Navigate, which skips B and heads for C with index 2.
                if (pathNodes[destinationNodeIndex].GetInstanceID() == originNode.GetInstanceID())
                {
                    destinationNodeIndex++;
                    if (destinationNodeIndex < pathNodes.Count)
                    {
                        destinationNode = pathNodes[destinationNodeIndex];
                    }
                    else
                    {
                        Stop();
                    }
                }
                else
                {
                    // Otherwise this node becomes the target and the index moves past it.
                    destinationNode = pathNodes[destinationNodeIndex];
                    destinationNodeIndex++;
                }

                // adjust scale
                var scale = transform.localScale;
                // Faces toward the new destination and keeps direction in step with the scale; an
                // equal x keeps the previous facing.
                if (destinationNode.transform.position.x < transform.position.x)
                {
                    scale.x = -Mathf.Abs(scale.x);
                    direction = GlobalProperties.Direction.Left;
                    transform.localScale = scale;
                }
                else if (destinationNode.transform.position.x > transform.position.x)
                {
                    scale.x = Mathf.Abs(scale.x);
                    direction = GlobalProperties.Direction.Right;
                    transform.localScale = scale;
                }
                Move();

            }
            else
            {
                // The index is already past the end, so the path is finished.
                Stop();
            }
        }
        else
        {
            destinationNode = originNode;
            Stop();
        }

    }

    internal void PlayAnimation(string animationName)
    {
        if (!isEnabled)
        {
            return;
        }
        
        // Resetting first clears any pending trigger of the same name before it is set again.
        animator.ResetTrigger(animationName);
        animator.SetTrigger(animationName);
    }

    public void PlayAnimation_PickUp_Sit()
    {
        if (!isEnabled)
        {
            return;
        }
        // Walking is stopped before the pickup animation is triggered.
        Stop();
        if (animator != null)
        {
            animator.SetTrigger("Pickup_Sit");
        }
    }

    public void PlayAnimation_OpenDoor()
    {
        if (!isEnabled)
        {
            return;
        }
        // Door opening reuses the Pickup trigger, the same one PlayAnimation_PickUp_Standing sets.
        Stop();
        if (animator != null)
        {
            animator.SetTrigger("Pickup");
        }
    }

    public void PlayAnimation_PickUp_Standing()
    {
        if (!isEnabled)
        {
            return;
        }
        Stop();
        if (animator != null)
        {
            animator.SetTrigger("Pickup");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isEnabled)
        {
            return;
        }
        
        if (canMove)
        {
            // Without a clicked detector there is no target segment, so the agent stops.
            if (desiredDetector != null)
            {
                var nodes = desiredDetector.nodes;
                if (desiredDetector.nodes != null && desiredDetector.nodes.Length > 1)
                {
                    // Look for the agent in the nodes.
                    bool raycast1 = desiredDetector.nodes[0].DoRayCast();
                    bool raycast2 = desiredDetector.nodes[1].DoRayCast();
                    // Both end nodes of the clicked segment must see the agent's detector on one
                    // of their neighbour rays, and the agent must be coming from one of them,
                    // before the x check applies. Example: facing Left with desiredPosition.x 3,
                    // the agent stops at x 2.98.
                    if (raycast1 && raycast2)
                    {
                        if (originNode == desiredDetector.nodes[0] || originNode == desiredDetector.nodes[1])
                        {
                            if (direction == GlobalProperties.Direction.Left)
                            {
                                if (transform.position.x <= desiredPosition.x)
                                {
                                    Stop();
                                    return;
                                }
                            }
                            else if (direction == GlobalProperties.Direction.Right)
                            {
                                if (transform.position.x >= desiredPosition.x)
                                {
                                    Stop();
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                Stop();
                return;
            }

            // reset walking state
            if (animator != null)
            {
                float s = animator.GetFloat("Speed");
                // Speed 0 means a Stop reset the animator while canMove is true again, so Move
                // restores the walk or run speed.
                if (s == 0)
                {
                    Move();
                }
            }

            var speed = isRunning ? runSpeed : walkSpeed;
            // MoveTowards never overshoots the node; assigning the Vector2 result sets the agent's
            // z to 0.
            transform.position = Vector2.MoveTowards(
                                    transform.position,
                                    DestinationNode.transform.position,
                                    Time.deltaTime * speed);
        }
    }
}
