/*
 * Lets the player collect this object. A click on it, when GlobalProperties.AllowPickup is set,
 * marks the interaction started. BeforeInteraction waits until the agent is within distance, then
 * stops it, locks input and plays a sitting or standing pickup animation. OnUpdate watches the
 * agent's animator and, as a "Pickup"-tagged state transitions out, shows the popup, adds the Item
 * to the inventory, plays the sound and raises the events, once only. Interact waits for the
 * animation to end, and AfterInteraction unlocks input.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class Pickup : Interaction
{
    public delegate void AnimationStartedHandler();

    public delegate void AnimationFinishedHandler();

    public delegate void OnPickedUpHandler();

    public enum AnimationType
    {
        StandUp,
        Sit
    }

    /// <summary>
    /// Chooses which NavAgent pickup animation DoPlayAnimation triggers.
    /// </summary>
    public AnimationType pickUpAnimation;
    private NavAgent agent;

    /// <summary>
    /// Largest 2D distance between the agent and this object at which the pickup can start.
    /// </summary>
    public float distance = 0.5f;

    private bool animationFinished;
    /// <summary>
    /// Set after the first pickup in OnUpdate and never cleared in this class, so each instance
    /// adds its item at most once.
    /// </summary>
    private bool blockPickupAnimation;
    public bool isEnabled = true;
    /// <summary>
    /// True only after BeforeInteraction found the agent in range. It keeps OnUpdate from reacting
    /// to a Pickup animation that another object started.
    /// </summary>
    private bool playerInBound;
    public bool removeFromUsingSlot = true;

    public event AnimationFinishedHandler AnimationFinished;

    protected virtual void OnAnimationFinished()
    {
        if (AnimationFinished != null) AnimationFinished();
    }

    public event AnimationFinishedHandler AnimationStarted;

    protected virtual void OnAnimationStarted()
    {
        if (AnimationStarted != null) AnimationStarted();
    }


    public event OnPickedUpHandler OnPickedUp;

    protected virtual void PickedUp()
    {
        if (OnPickedUp != null) OnPickedUp();
    }


    private void Awake()
    {
    }

    /// <summary>
    /// The agent is cached here, so BeforeInteraction and OnUpdate need Start to have run.
    /// OnDestroy removes both subscriptions.
    /// </summary>
    private void Start()
    {
        agent = GlobalProperties.Agent;
        GlobalProperties.ClickDetector.GameObjectClicked += ClickDetector_GameObjectClicked;
        GlobalProperties.ClickDetector.BeforeScreenClicked += ClickDetector_BeforeScreenClicked;
    }

    private void ClickDetector_BeforeScreenClicked(Vector2 clickPosition)
    {
        // A screen click unlocks input only while the agent is not in a Pickup-tagged state, so
        // input stays locked mid-animation. Reset then clears the shared interaction state.
        var IsStanding = !agent.animator.GetCurrentAnimatorStateInfo(0).IsTag("Pickup");
        if (IsStanding)
            GlobalProperties.GameController.isInputLocked = false;
        Reset();
    }

    private void OnDestroy()
    {
        // Any exception from unsubscribing, such as when the global detector is already gone, is
        // ignored.
        try
        {
            GlobalProperties.ClickDetector.GameObjectClicked -= ClickDetector_GameObjectClicked;
            GlobalProperties.ClickDetector.BeforeScreenClicked -= ClickDetector_BeforeScreenClicked;
        }
        catch
        {
        }
    }

    private void ClickDetector_ScreenClicked(Vector2 clickPosition)
    {
    }

    private void ClickDetector_GameObjectClicked(System.Collections.Generic.List<ClickData> clickData,
        Vector2 worldClickPosition)
    {
        // Every click resets first, so clicking elsewhere cancels a pending pickup; only a click
        // whose data includes this object starts it again.
        Reset();
        if (!GlobalProperties.AllowPickup)
            return;
        var data = clickData.Where(c => c.itemObject.GetInstanceID() == gameObject.GetInstanceID()).FirstOrDefault();
        if (data != null) interactionStarted = true;
    }

    /// <summary>
    /// Does nothing while disabled. The Left and Right branches are identical, and any other
    /// direction never starts the pickup. The range check ignores z: with distance 0.5, agent at
    /// (1.3,0) and item at (1,0), 0.3 ≤ 0.5 starts it.
    /// </summary>
    public override void BeforeInteraction()
    {
        if (!isEnabled)
            return;
        playerInBound = false;

        if (agent.direction == GlobalProperties.Direction.Left)
        {
            if (Vector2.Distance(agent.transform.position, transform.position) <= distance)
            {
                agent.Stop();
                GlobalProperties.GameController.isInputLocked = true;
                BeforeInteractionComplete = true;
                playerInBound = true;
                DoPlayAnimation();
                OnAnimationStarted();
            }
        }
        else if (agent.direction == GlobalProperties.Direction.Right)
        {
            if (Vector2.Distance(agent.transform.position, transform.position) <= distance)
            {
                agent.Stop();
                GlobalProperties.GameController.isInputLocked = true;
                BeforeInteractionComplete = true;
                playerInBound = true;
                DoPlayAnimation();
                OnAnimationStarted();
            }
        }
    }

    private void DoPlayAnimation()
    {
        if (pickUpAnimation == AnimationType.Sit)
            agent.PlayAnimation_PickUp_Sit();
        else if (pickUpAnimation == AnimationType.StandUp) agent.PlayAnimation_PickUp_Standing();
    }

    public override void Interact()
    {
        StartCoroutine(WaitForAnimation());
    }

    /// <summary>
    /// The first wait gives the animator time to enter the Pickup state. Before that,
    /// animationFinished is still true, and completion would be reported at once.
    /// </summary>
    private IEnumerator WaitForAnimation()
    {
        yield return new WaitForSeconds(0.1f);
        while (!animationFinished) yield return new WaitForSeconds(0.1f);
        InteractionComplete = true;
    }

    public override void AfterInteraction()
    {
        AfterInteractionComplete = true;
        GlobalProperties.GameController.isInputLocked = false;
    }

    public override void OnUpdate()
    {
        // Finished means neither in a Pickup-tagged state nor in a transition.
        animationFinished = !agent.animator.GetCurrentAnimatorStateInfo(0).IsTag("Pickup") &&
                            !agent.animator.IsInTransition(0);

        // During a transition the current state info reports the source state, so this is true
        // while a Pickup-tagged state transitions out.
        var isInMiddleOfAnimation = agent.animator.GetCurrentAnimatorStateInfo(0).IsTag("Pickup") &&
                                    agent.animator.IsInTransition(0);

        // blockPickupAnimation is set inside, so this block runs once. It also sets IsSatisfied
        // and unlocks input before raising OnPickedUp.
        if (isInMiddleOfAnimation && !blockPickupAnimation && playerInBound)
        {
            GlobalProperties.ItemInfoPopUp.ShowPopUp(gameObject);
            GlobalProperties.Inventory.AddItem(GetComponent<Item>());
            OnAnimationFinished();
            blockPickupAnimation = true;
            GlobalProperties.AudioManager.Play(soundName, false);
            IsSatisfied = true;
            GlobalProperties.GameController.isInputLocked = false;
            PickedUp();
        }
    }

    public override void OnStart()
    {
    }
}
