/*
 * Extension helpers for NavNode lists and Spine skeletons: node appends stamp each node with the
 * current time, and slot toggling shows or clears an attachment.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class Extensions
{
    public static void AddNode(this IList<NavNode> self, NavNode node)
    {
        if (node != null)
        {
            // The one-millisecond pause spaces out successive stamps, since NavAgent later orders
            // its path nodes by TimeStamp; null nodes are skipped without a stamp.
            node.TimeStamp = System.DateTime.Now; System.Threading.Thread.Sleep(1);
            self.Add(node);
        }
    }

    public static void AddRangeNode(this IList<NavNode> self, IList<NavNode> nodes)
    {
        foreach (var node in nodes)
        {
            AddNode(self, node);
        }
    }

    public static void SetSlotState(this Spine.Unity.SkeletonAnimator self, string slotName, bool state)
    {
        // True attaches the attachment named after the slot itself; false passes null, which
        // empties the slot.
        self.skeleton.SetAttachment(slotName, state ? slotName : null);
    }
}
