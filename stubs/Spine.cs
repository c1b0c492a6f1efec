/*
 * Stand-in for the Spine runtime (Spine, Spine.Unity) and its SpineboyBeginnerModel example:
 * the skeleton records which attachment each slot shows, and the model keeps the requests it gets.
 * Not Spine's code: written from the callers in src and Spine's public docs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        readonly Dictionary<string, string> attachments = new Dictionary<string, string>();

        /// <summary>Shows the named attachment in the slot; null hides the slot.</summary>
        public void SetAttachment(string slotName, string attachmentName) => attachments[slotName] = attachmentName;

        /// <summary>Stand-in only: the attachment the slot shows, or null.</summary>
        public string AttachmentOf(string slotName) => attachments.TryGetValue(slotName, out var a) ? a : null;
    }

    public class TrackEntry { }

    public class Event { }
}

namespace Spine.Unity
{
    public class SkeletonAnimator : MonoBehaviour
    {
        public Skeleton skeleton = new Skeleton();
    }
}

namespace Spine.Unity.Examples
{
    public class SpineboyBeginnerModel : MonoBehaviour
    {
        public bool facingLeft;
        public float speed;
        public int shootRequests;
        public int jumpRequests;

        public void TryMove(float speed)
        {
            this.speed = speed;
            if (speed != 0) facingLeft = speed < 0;
        }

        public void TryShoot() => shootRequests++;

        public void TryJump() => jumpRequests++;
    }
}
