/*
 * Finds a node route between two NavNodes with a recursive depth-first search that can backtrack,
 * then gives each node the facing direction toward the node after it. NavPath shares the static
 * allowToFind flag: it is reset when a search starts with an empty path and cleared once the
 * target is reached, after which the recursion stops adding nodes and unwinds. Branching nodes are
 * pushed onto a stack ordered by TimeStamp. At a dead end, the latest branch is popped, nodes with
 * later timestamps move from the path to the forbidden list, and the search resumes at that
 * branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Root of navPathFinder class
/// </summary>
public class NavPathFinder
{
    /// <summary>
    /// Find path method
    /// </summary>
    public static List<NavNode> FindPath(NavPath path, NavNode from, NavNode to)
    {
        var pathNodes = new List<NavNode>();

        // Fills pathNodes in place; the returned node is not used.
        NavPath(from, to, pathNodes, null, null);

        if (pathNodes != null && pathNodes.Count > 1)
        {
            var previous = pathNodes[0];
            for (var i = 0; i < pathNodes.Count; i++)
            {
                if (i > 0)
                {
                    // Each node except the last gets the direction toward its successor: for x
                    // values 0, 5, 3, the first node faces Right and the second faces Left. An
                    // equal x counts as Left.
                    if (pathNodes[i].transform.position.x <= previous.transform.position.x)
                    {
                        pathNodes[i - 1].direction = GlobalProperties.Direction.Left;
                    }
                    else if (pathNodes[i].transform.position.x >= previous.transform.position.x)
                    {
                        pathNodes[i - 1].direction = GlobalProperties.Direction.Right;
                    }

                    previous = pathNodes[i];
                }
                else
                {
                    previous = pathNodes[0];
                }
            }
        }

        return pathNodes;
    }



    /// <summary>
    /// Static and shared across calls, so only one search may be in progress at a time.
    /// </summary>
    private static bool allowToFind = true;

    /// <summary>
    /// Nav path
    /// </summary>
    private static NavNode NavPath(NavNode node, NavNode targetNode, List<NavNode> pathNodes, List<NavNode> forbidden, List<NavNode> stack)
    {
        if (pathNodes == null)
        {
            pathNodes = new List<NavNode>();
        }

        // An empty path means a new search, so the flag left false by the previous search is reset
        // here.
        if (pathNodes.Count() == 0)
        {
            allowToFind = true;
        }

        if (forbidden == null)
        {
            forbidden = new List<NavNode>();
        }

        if (stack == null)
        {
            stack = new List<NavNode>();
        }

        // Reaching the target adds it once and clears allowToFind, which makes every caller up the
        // recursion return without adding more nodes.
        if (node != null && node.GetInstanceID() == targetNode.GetInstanceID())
        {
            if (!pathNodes.Contains(node) && allowToFind)
            {
                pathNodes.AddNode(node);
            }

            allowToFind = false;
            return node;
        }

        if (node == null)
        {
            return null;
        }

        NavNode navResult = null;

        if (!pathNodes.Contains(node) && allowToFind)
        {
            pathNodes.AddNode(node);
        }

        // Neighbours already on the path or forbidden are skipped, which prevents cycles.
        var destinations =
            node.nodes
                .Where(c => !pathNodes.Contains(c))
                .Where(c => !forbidden.Contains(c)).ToList();

        // Only nodes with more than one open neighbour are recorded as branch points to backtrack
        // to.
        if (destinations.Count() > 1 && allowToFind)
        {
            stack.AddNode(node);
            stack =
                stack.OrderBy(c => c.TimeStamp)
                    .ToList();
        }

        // Each neighbour is added and explored in order; once the target is found, the remaining
        // neighbours are skipped.
        foreach (var n in destinations)
        {
            if (allowToFind)
            {
                pathNodes.AddNode(n);
            }

            if (allowToFind)
            {
                navResult = ProcessNext(n, targetNode, pathNodes, forbidden, stack);
            }
        }

        // On a dead end, the search resumes from the most recent branch point.
        if (navResult == null && node.GetInstanceID() != targetNode.GetInstanceID() && allowToFind && stack != null &&
            stack.Count() > 0)
        {
            var tmpLastNode = stack.Last();
            if (tmpLastNode != null)
            {
                stack.Remove(tmpLastNode);

                if (pathNodes.Count() > 0)
                {
                    var tmpPathNodes = new List<NavNode>();
                    tmpPathNodes.AddRange(pathNodes);
                    for (var i = 0; i < tmpPathNodes.Count; i++)
                    {
                        // Nodes stamped later than the branch point were reached through the
                        // failed branch, so they leave the path and become forbidden.
                        if (tmpPathNodes[i].TimeStamp.CompareTo(tmpLastNode.TimeStamp) > 0)
                        {
                            pathNodes.Remove(tmpPathNodes[i]);
                            forbidden.Add(tmpPathNodes[i]);
                        }
                    }
                }
            }
            if (allowToFind)
            {
                return NavPath(tmpLastNode, targetNode, pathNodes, forbidden, stack);
            }
        }

        if (allowToFind)
        {
            // Continues from the last neighbour's result; a null result returns null at the top of
            // the next call.
            return NavPath(navResult, targetNode, pathNodes, forbidden, stack);
        }

        return null;
    }

    /// <summary>
    /// Process next node
    /// </summary>
    private static NavNode ProcessNext(NavNode n, NavNode targetNode, List<NavNode> pathNodes, List<NavNode> forbidden, List<NavNode> stack)
    {
        if (n == null)
        {
            return null;
        }

        // Clears the flag before recursing, so the target call only adds the target node.
        if (n.GetInstanceID() == targetNode.GetInstanceID())
        {
            allowToFind = false;
        }

        return NavPath(n, targetNode, pathNodes, forbidden, stack);
    }
}
