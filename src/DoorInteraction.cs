/*
 * Moves the agent through a door using the phase loop inherited from Interaction. A click on this
 * object while IsEnabled sets interactionStarted. BeforeInteraction then waits until the agent's
 * detector is inside this trigger, stops the agent, locks input and plays the open animation.
 * Separately, OnUpdate starts UseDoor once the detector is in bounds; after delayForAnimation,
 * UseDoor unlocks input, plays the sound, asks GameController to move the agent to toRoom and
 * toPosition, and raises IsDone. Every ungated click first resets the interaction, so clicking
 * elsewhere cancels a pending door use.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DoorInteraction : Interaction
{
    public enum AnimationType
    {
        StandUp,
        Sit,
        Walk,
        None
    }

    public enum Side
    {
        Left,
        Right,
        Both
    }

    public AnimationType openAnimation;

    [Space]
    public Side ApprocheSide = Side.Both;
    public int toRoom = 0;
    public float distance = 0.5f;

    public Vector3 toPosition;
    public GlobalProperties.Direction agentDirection;

    public string OriginNode;
    public string DestinationNode;
    public string pathName;
    public bool IsEnabled = false;
    /// <summary>
    /// Collider object whose presence in this trigger marks the player as in bounds; it defaults to
    /// the agent's navPathDetector.
    /// </summary>
    public GameObject detector;

    NavAgent agent;
    /// <summary>
    /// Set only by DoPlayAnimation for Walk or None; WaitForAnimation polls it.
    /// </summary>
    bool animationFinished = false;
    /// <summary>
    /// Set when a UseDoor run finishes, which stops OnUpdate from starting new runs. Nothing in
    /// this class clears it.
    /// </summary>
    bool blockInteractionAnimation = false;
    bool checkPickupMoment = false;

    /// <summary>
    /// Kept up to date by the trigger callbacks. It is cleared on every object click, so
    /// OnTriggerStay2D must set it again afterwards.
    /// </summary>
    internal bool playerInBound = false;
    bool fadeOutStarted = false;
    public float delayForAnimation = 0.6f;

    // Start is called before the first frame update
    void Start()
    {
        agent = GlobalProperties.Agent;
        GlobalProperties.ClickDetector.GameObjectClicked += ClickDetector_GameObjectClicked;
        GlobalProperties.ClickDetector.BeforeScreenClicked += ClickDetector_BeforeScreenClicked;

        if (detector == null)
        {
            detector = GlobalProperties.Agent.navPathDetector;
        }
    }

    private void ClickDetector_BeforeScreenClicked(Vector2 clickPosition)
    {
        // A layer-0 animator state tagged "Action" means the agent is mid-interaction, and the
        // lock is then left as it is.
        var isNotInInteractionAnimation = !agent.animator.GetCurrentAnimatorStateInfo(0).IsTag("Action");
        if (isNotInInteractionAnimation)
        {
            GlobalProperties.GameController.isInputLocked = false;
        }

        Reset();
    }

    void OnDestroy()
    {
        try
        {
            GlobalProperties.ClickDetector.GameObjectClicked -= ClickDetector_GameObjectClicked;
            GlobalProperties.ClickDetector.BeforeScreenClicked -= ClickDetector_BeforeScreenClicked;
        }
        catch { }
    }


    private void ClickDetector_GameObjectClicked(List<ClickData> clickData, Vector2 worldClickPosition)
    {
        // Runs before the IsEnabled check, so even a disabled door drops its state on any object
        // click.
        Reset();
        playerInBound = false;

        if (!IsEnabled)
            return;

        var entry = clickData.Where(c => c.itemObject.GetInstanceID() == gameObject.GetInstanceID()).FirstOrDefault();

        if (entry != null)
        {
            interactionStarted = true;
        }
    }

    public override void BeforeInteraction()
    {
        // Until the detector is inside the trigger this returns without completing, so the base
        // loop calls it again next frame.
        if (playerInBound)
        {
            agent.Stop();
            GlobalProperties.GameController.isInputLocked = true;

            BeforeInteractionComplete = true;
            DoPlayAnimation();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.GetInstanceID() == detector.GetInstanceID())
        {
            playerInBound = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.GetInstanceID() == detector.GetInstanceID())
        {
            playerInBound = false;
        }
    }

    void DoPlayAnimation()
    {
        if (openAnimation == AnimationType.Sit)
        {
            agent.PlayAnimation_PickUp_Sit();
        }
        else if (openAnimation == AnimationType.StandUp)
        {
            agent.PlayAnimation_OpenDoor();
        }
        else
        {
            // With no animation to wait for, the interact phase can finish right away.
            animationFinished = true;
            checkPickupMoment = true;
        }
    }

    public override void Interact()
    {
        StartCoroutine(WaitForAnimation());
    }

    IEnumerator WaitForAnimation()
    {
        // Polls every 0.1 s and sets InteractionComplete only once animationFinished is true.
        yield return new WaitForSeconds(0.1f);

        while (!animationFinished)
        {
            yield return new WaitForSeconds(0.1f);
        }

        InteractionComplete = true;
    }

    public override void AfterInteraction()
    {
        base.AfterInteraction();
        AfterInteractionComplete = true;
    }

    /// <summary>
    /// Replaces the base version, so the Satisfied event is not raised for doors; instead it marks
    /// the interaction satisfied and halts the agent.
    /// </summary>
    protected override void OnSatisfied()
    {
        IsSatisfied = true;
        GlobalProperties.Agent.Stop();
    }

    public override void OnUpdate()
    {
        // Runs every frame while the interaction is active, independent of the phase flags.
        if (!blockInteractionAnimation && playerInBound)
        {
            StartCoroutine(UseDoor());
        }
    }

    IEnumerator UseDoor()
    {
        yield return new WaitForSeconds(delayForAnimation);

        // Input is unlocked before the room change is requested.
        GlobalProperties.GameController.isInputLocked = false;
        GlobalProperties.AudioManager.Play(soundName, false);

        GlobalProperties.GameController.UseDoor(toRoom, toPosition, OriginNode, DestinationNode, agentDirection, pathName);
        OnDone();

        blockInteractionAnimation = true;
    }

    /// <summary>
    /// Draws a yellow line of length distance to the right of the door.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        var dist = distance;
        Gizmos.DrawLine(transform.position, new Vector3(transform.position.x + dist, transform.position.y, transform.position.z));
    }
}
