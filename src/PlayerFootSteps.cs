/*
 * Plays the FX_Footstep sound whenever either foot method is called, and both feet use the same
 * clip. Start caches the SkeletonAnimator, and the remaining methods are empty.
 */
using Spine;
using UnityEngine;
using UnityEngine.AI;
using Event = Spine.Event;

public class PlayerFootsteps : MonoBehaviour {
    Spine.Unity.SkeletonAnimator animator;

    // Use this for initialization
    void Start() {
        animator = GetComponent<Spine.Unity.SkeletonAnimator>();
    }

    public void footlefttouchfloor() {
        GlobalProperties.AudioManager.Play("FX_Footstep", false);
    }

    public void footrighttouchfloor() {
        GlobalProperties.AudioManager.Play("FX_Footstep", false);
    }

    void AnimationState_Event(TrackEntry trackEntry, Event e) {
    }

    // Update is called once per frame
    void Update() {
    }
}
