/*
 * Path container whose Nodes property rebuilds, on every access, a fresh list of the NavNode
 * components on its direct children in child order; grandchildren and children without a NavNode
 * are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides a path for navigation through the scene
/// </summary>
public class NavPath : MonoBehaviour
{
    public List<NavNode> Nodes
    {
        get
        {
            var childCount = transform.childCount;
            var nodes = new List<NavNode>();
            for (int c = 0; c < childCount; c++)
            {
                var node = transform.GetChild(c).GetComponent<NavNode>();
                if (node != null)
                {
                    nodes.Add(node);
                }
            }

            return nodes;
        }
    }
}
