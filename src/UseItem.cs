/*
 * Uses the held item, or no item, on this object. A click on it starts the interaction only when
 * enabled and when the using slot's item passes the serial rules in
 * ClickDetector_GameObjectClicked. OnUpdate checks whether the agent is within distance of
 * positionMarker or this object, snaps it to interactionPositionMarker and turns it per
 * ApprocheSide. BeforeInteraction then locks input and plays animationName and soundName, and
 * Interact waits until the animator leaves animationTag. When IsDone fires, the item is consumed
 * as configured, IsSatisfied is set and OnAfterItemUsed is raised.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class UseItem : Interaction
{
    public delegate void OnAfterItemUsedHandler();

    public enum Side
    {
        Left,
        Right,
        Both
    }

    /// <summary>
    /// Left turns the agent to face Right, Right turns it to face Left, and Both leaves its
    /// direction unchanged.
    /// </summary>
    public Side ApprocheSide = Side.Both;
    public string animationName;
    public string animationTag;

    public bool canUseWithItem;

    /// <summary>
    /// Compared with Vector2.Distance each frame; the small default means the agent must stop
    /// almost exactly on the marker.
    /// </summary>
    public float distance = 0.01f;
    public bool IsEnabled;
    /// <summary>
    /// The serial the using slot must hold. With serial A required, holding A passes and holding B
    /// fails. With no serial required, an empty hand passes, and holding B passes only if
    /// canUseWithItem is set.
    /// </summary>
    public string itemSerial;
    public GameObject positionMarker, interactionPositionMarker;
    public bool removeFromInventory;
    public bool removeFromUsingSlot = true;
    public bool unlockInput = true;

    internal bool playerIsInPlace;
    internal bool isClicked;
    private NavAgent agent;

    private bool animationFinished;

    public event OnAfterItemUsedHandler OnAfterItemUsed;

    protected virtual void AfterItemUsed()
    {
        if (OnAfterItemUsed != null) OnAfterItemUsed();
    }

    private void Start()
    {
        agent = GlobalProperties.Agent;
        GlobalProperties.ClickDetector.GameObjectClicked += ClickDetector_GameObjectClicked;
        GlobalProperties.ClickDetector.BeforeScreenClicked += ClickDetector_BeforeScreenClicked;
        IsDone += UseItem_IsDone;
        OnStart();
    }

    private void UseItem_IsDone()
    {
        // Either removal can be switched off separately, so an item can stay in the slot, in the
        // inventory, or in both.
        if (removeFromUsingSlot) GlobalProperties.UsingSlot.RemoveItem();
        if (removeFromInventory) GlobalProperties.Inventory.RemoveItem(itemSerial);
        GlobalProperties.Agent.Stop();
        IsSatisfied = true;
        AfterItemUsed();
    }

    private void ClickDetector_BeforeScreenClicked(Vector2 clickPosition)
    {
        isClicked = false;
        // A screen click unlocks input only when the agent is not in the animationTag state and
        // unlockInput is set.
        var IsStanding = !agent.animator.GetCurrentAnimatorStateInfo(0).IsTag(animationTag);
        if (IsStanding && unlockInput)
            GlobalProperties.GameController.isInputLocked = false;
        Reset();
    }

    protected virtual void OnDestroyObject()
    {
    }

    private void OnDestroy()
    {
        try
        {
            GlobalProperties.ClickDetector.GameObjectClicked -= ClickDetector_GameObjectClicked;
            GlobalProperties.ClickDetector.BeforeScreenClicked -= ClickDetector_BeforeScreenClicked;
            IsDone -= UseItem_IsDone;
        }
        catch
        {
        }

        // Runs even when unsubscribing threw, because the catch swallows the exception.
        OnDestroyObject();
    }

    private void ClickDetector_GameObjectClicked(System.Collections.Generic.List<ClickData> clickData,
        Vector2 worldClickPosition)
    {
        Reset();
        var data = clickData.Where(c => c.itemObject.GetInstanceID() == gameObject.GetInstanceID()).FirstOrDefault();
        if (data != null) isClicked = true;
        var item = GlobalProperties.UsingSlot.item;
        if (!IsEnabled
            || (item == null && itemSerial != string.Empty)
            || (item != null && item.serial != string.Empty && item.serial != itemSerial &&
                (itemSerial != string.Empty || !canUseWithItem)))
        {
            isClicked = false;
            return;
        }

        if (data != null) interactionStarted = true;
    }

    /// <summary>
    /// Waits for OnUpdate to report the agent in place; nothing here gives up if it never arrives.
    /// </summary>
    public override void BeforeInteraction()
    {
        if (playerIsInPlace)
        {
            agent.Stop();
            GlobalProperties.GameController.isInputLocked = true;
            BeforeInteractionComplete = true;
            DoPlayAnimation();
        }
    }

    private void DoPlayAnimation()
    {
        GlobalProperties.Agent.PlayAnimation(animationName);
        GlobalProperties.AudioManager.Play(soundName, false);
    }

    public override void Interact()
    {
        StartCoroutine(WaitForAnimation());
    }

    /// <summary>
    /// The first wait covers the frames before the animator enters the animationTag state, while
    /// animationFinished is still true. Input is unlocked only when unlockInput is set.
    /// </summary>
    private IEnumerator WaitForAnimation()
    {
        yield return new WaitForSeconds(0.1f);
        while (!animationFinished) yield return new WaitForSeconds(0.1f);
        InteractionComplete = true;
        if (unlockInput)
            GlobalProperties.GameController.isInputLocked = false;
    }

    public override void AfterInteraction()
    {
        AfterInteractionComplete = true;
    }

    public override void OnUpdate()
    {
        animationFinished = !agent.animator.GetCurrentAnimatorStateInfo(0).IsTag(animationTag) &&
                            !agent.animator.IsInTransition(0);
        var agentPos = GlobalProperties.Agent.transform.position;
        // && binds tighter than ||, so this reads: near the marker when one is set, otherwise near
        // this object.
        if (positionMarker != null && Vector2.Distance(agentPos, positionMarker.transform.position) <= distance ||
            positionMarker == null && Vector2.Distance(agentPos, transform.position) <= distance)
        {
            if (interactionPositionMarker != null)
                GlobalProperties.Agent.transform.position = (Vector2)interactionPositionMarker.transform.position;
            // This runs on every frame the agent stays in range, not only on arrival.
            GlobalProperties.Agent.Stop();
            if (ApprocheSide == Side.Left)
            {
                playerIsInPlace = true;
                GlobalProperties.Agent.SetDirection(GlobalProperties.Direction.Right);
            }
            else if (ApprocheSide == Side.Right)
            {
                playerIsInPlace = true;
                GlobalProperties.Agent.SetDirection(GlobalProperties.Direction.Left);
            }
            else
            {
                playerIsInPlace = true;
            }
        }
        else
        {
            // Leaving the range clears the flag, so BeforeInteraction waits again.
            playerIsInPlace = false;
        }
    }

    private void OnDrawGizmos()
    {
        // The wire sphere shows the arrival radius, and the small solid sphere marks the snap
        // position.
        Gizmos.color = Color.red;
        if (positionMarker != null)
            Gizmos.DrawWireSphere(positionMarker.transform.position, distance);
        else
            Gizmos.DrawWireSphere(transform.position, distance);
        if (interactionPositionMarker != null)
            Gizmos.DrawSphere(interactionPositionMarker.transform.position, 0.1f);
    }
}
