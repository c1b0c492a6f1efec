/*
 * A simpler click-then-approach interaction. Clicking this object sets isStarted, and clicks
 * elsewhere reset it. Once the agent's collider stays in this object's 2D trigger, Update arms
 * canDoInteract, and on a later frame where the agent is Stopped it calls the virtual Interact.
 * Setting IsSatisfied stops all further checks.
 */
using System.Linq;
using UnityEngine;

public class SimpleInteraction : MonoBehaviour
{
    private bool canDoInteract;

    private bool isCollided;
    private bool isStarted;

    public bool IsSatisfied { get; set; }

    private void Start()
    {
        GlobalProperties.ClickDetector.GameObjectClicked += ClickDetector_GameObjectClicked;
        OnStart();
    }

    private void OnDestroy()
    {
        try
        {
            GlobalProperties.ClickDetector.GameObjectClicked -= ClickDetector_GameObjectClicked;
        }
        catch
        {
        }
    }

    public void Reset()
    {
        isCollided = false;
        canDoInteract = false;
        isStarted = false;
    }

    public virtual void OnStart()
    {
    }

    private void ClickDetector_GameObjectClicked(System.Collections.Generic.List<ClickData> clickData,
        Vector2 worldClickPosition)
    {
        var data = clickData.Where(c => c.itemObject.GetInstanceID() == gameObject.GetInstanceID()).FirstOrDefault();
        if (data == null)
        {
            Reset();
            return;
        }

        // Clearing isCollided means a fresh OnTriggerStay2D report is needed after the click
        // before the interaction can arm.
        isCollided = false;
        canDoInteract = false;
        isStarted = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.GetInstanceID() == GlobalProperties.Agent.gameObject.GetInstanceID())
            isCollided = true;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.GetInstanceID() == GlobalProperties.Agent.gameObject.GetInstanceID())
            isCollided = false;
    }

    private void Update()
    {
        if (IsSatisfied || !isStarted)
            return;
        // Arming and firing happen on separate frames. After firing, isStarted stays true, so
        // while the agent still collides it re-arms and calls Interact again, unless IsSatisfied
        // has been set.
        if (canDoInteract && GlobalProperties.Agent.state == NavAgent.AgentState.Stopped)
        {
            Interact();
            canDoInteract = false;
            return;
        }

        if (isCollided)
            canDoInteract = true;
    }

    public virtual void Interact()
    {
    }
}
