/*
 * A navigation node linked to neighbour nodes. Every physics step it casts rays toward each
 * neighbour and, when one ray crosses the agent's detector collider and the agent is within
 * threshold of the node, CheckEncounter decides whether the agent stops here or continues through
 * NavAgent.Navigate, and OnCollidedWithNode is raised. TimeStamp is written by the node list
 * extension and read by NavAgent to order path nodes.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Provides a "intersection" object, acting as a node within the NavPath
/// </summary>
public class NavNode : MonoBehaviour
{
    public DateTime TimeStamp { get; set; }
    public bool isDeadEnd;
    /// <summary>
    /// Neighbours; each pair with this node forms a segment that DoRayCast tests and OnDrawGizmos
    /// draws.
    /// </summary>
    public NavNode[] nodes;
    private Vector3 pos;
    /// <summary>
    /// Maximum distance between agent and node, in world units, for an arrival to count; with 0.01
    /// an agent 0.005 away counts.
    /// </summary>
    public float threshold = 0.01f;
    internal GlobalProperties.Direction direction = GlobalProperties.Direction.Both;

    public delegate void OnCollidedWithNodeHandler(NavNode node);
    public event OnCollidedWithNodeHandler OnCollidedWithNode;

    protected virtual void CollidedWithNode()
    {
        if (OnCollidedWithNode != null)
        {
            OnCollidedWithNode(this);
        }
    }

    public float DistanceTo(Vector2 position)
    {
        return Vector2.Distance(transform.position, position);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {

    }

    /// <summary>
    /// Acts only when this node is the one at the agent's current path index and the collider is
    /// the agent's detector. A dead end stops the agent; the desired node becomes the origin and
    /// stops it; any other node becomes the origin and Navigate continues to the next path node.
    /// </summary>
    private void CheckEncounter(Collider2D collision)
    {
        if (GlobalProperties
            .Agent
            .pathNodes[GlobalProperties.Agent.destinationNodeIndex]
            .gameObject
            .GetInstanceID() != this.gameObject.GetInstanceID())
        {
            // wrong collision.
            return;
        }


        if (GlobalProperties.Agent.navPathDetector.gameObject.GetInstanceID() == collision.gameObject.GetInstanceID())
        {
            if (isDeadEnd)
            {
                GlobalProperties.Agent.Stop();
            }

            if (GlobalProperties.Agent.desiredNode.gameObject.GetInstanceID() == this.gameObject.GetInstanceID())
            {
                GlobalProperties.Agent.originNode = this;
                GlobalProperties.Agent.Stop();
                
            }
            else if (!isDeadEnd)
            {
                GlobalProperties.Agent.originNode = this;
                GlobalProperties.Agent.Navigate();
            }
        }
    }

    void OnDrawGizmos()
    {
        // node (sphere)
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, 0.1f);

        // threshold
        if (nodes != null)
        {
            for (int c = 0; c < nodes.Length; c++)
            {
                Gizmos.DrawLine(transform.position, nodes[c].transform.position);
                // The threshold circle is redrawn once per neighbour, so it shows only when there
                // is at least one.
                Gizmos.DrawWireSphere(transform.position, threshold);
            }
        }
    }

    /// <summary>
    /// Returns true when a ray from this node toward at least one neighbour, cut off at that
    /// neighbour's distance, crosses the agent's detector collider, meaning the agent stands on one
    /// of this node's segments; with no neighbours it returns false.
    /// </summary>
    public bool DoRayCast()
    {
        var hits = new bool[nodes.Length];
        for (int c = 0; c < nodes.Length; c++)
        {
            var startPos = transform.position;
            var toNode = nodes[c].transform.position - startPos;
            var dist = Vector2.Distance(
                startPos,
                nodes[c].transform.position
                );
            var itemHits = Physics2D.RaycastAll(startPos, (Vector2)toNode, dist);

            // =============================================
            // !!IMPORTANT!!
            // =============================================
            // if no colliders are detected, this node has to be skipped.
            var agentCollision = itemHits
                .Where(hit => hit.collider != null)
                .Where(hit => hit.collider == GlobalProperties.Agent.navPathDetector.GetComponent<Collider2D>())
                .FirstOrDefault();

            // FirstOrDefault over RaycastHit2D structs yields a default hit with a null collider,
            // which marks a miss.
            if (agentCollision.collider != null)
            {
                hits[c] = true;
            }
        }

        bool trueHit = false;
        foreach (var p in hits)
        {
            if (p)
            {
                trueHit = true;
                break;
            }
        }

        return trueHit;
    }

    void FixedUpdate()
    {
        // Both tests must pass, so an agent near the node but on an unrelated segment does not
        // count; CollidedWithNode is raised after CheckEncounter whatever it decided.
        if (DoRayCast()
            && Vector2.Distance(
                GlobalProperties.Agent.transform.position,
                (Vector2)transform.position) <= threshold)
        {
            pos = GlobalProperties.Agent.transform.position;
            CheckEncounter(GlobalProperties.Agent.navPathDetector.GetComponent<Collider2D>());
            CollidedWithNode();
        }
    }
}
