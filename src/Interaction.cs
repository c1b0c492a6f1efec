/*
 * Base lifecycle for clickable interactions, driven from Update. Once interactionStarted is true,
 * each frame calls OnUpdate and then advances three phases in order: BeforeInteraction, Interact
 * and AfterInteraction. Each phase is gated on the previous phase's completion flag. IsDone is
 * raised before the after phase and OnSatisfied at the end. Subclasses override the phase methods
 * and set the flags themselves; the defaults complete at once, so an unmodified Interaction runs
 * every phase within one frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Interaction : MonoBehaviour
{
    public string soundName;
    internal bool interactionStarted = false;
    internal bool IsSatisfied = false;

    #region Declarations
    public delegate void IsDoneEventHandler();

    public event IsDoneEventHandler IsDone;

    protected virtual void OnDone()
    {
        if (IsDone != null)
        {
            IsDone();
        }
    }
    #endregion


    // Use this for initialization
    void Start()
    {
        // Any exception from subscribing is swallowed so that OnStart still runs.
        try
        {
            GlobalProperties.ClickDetector.GameObjectClicked += ClickDetector_GameObjectClicked;
        }
        catch { }

        OnStart();
    }

    public virtual void OnStart()
    {

    }

    void OnDestroy()
    {
        try
        {
            GlobalProperties.ClickDetector.GameObjectClicked -= ClickDetector_GameObjectClicked;
        }
        catch { }
    }

    private void ClickDetector_GameObjectClicked(List<ClickData> clickData, Vector2 worldClickPosition)
    {
        var entry = clickData.Where(c => c.itemObject.GetInstanceID() == gameObject.GetInstanceID()).FirstOrDefault();

        if (entry != null)
        {
            // Only clears the phase flags; this handler does not set interactionStarted.
            StartActivity();
        }
    }

    #region Declarations
    public delegate void SatisfiedEventHandler();
    public event SatisfiedEventHandler Satisfied;

    protected virtual void OnSatisfied()
    {
        if (Satisfied != null)
        {
            Satisfied();
        }
    }

    public bool BeforeInteractionComplete { get; set; }
    public bool InteractionComplete { get; set; }
    public bool AfterInteractionComplete { get; set; }
    #endregion

    public void StartActivity()
    {
        BeforeInteractionComplete = false;
        InteractionComplete = false;
        AfterInteractionComplete = false;
    }

    public void Reset()
    {   
        // Unlike StartActivity, Reset also stops the Update loop and clears IsSatisfied.
        interactionStarted = false;
        IsSatisfied = false;

        StartActivity();
    }

    // Update is called once per frame
    void Update()
    {
        if (!interactionStarted)
            return;

        OnUpdate();

        // If IsSatisfied is true while interactionStarted is still set, only OnUpdate keeps
        // running.
        if (IsSatisfied)
            return;

        if (!BeforeInteractionComplete)
        {
            BeforeInteraction();
        }

        if (BeforeInteractionComplete && !InteractionComplete)
        {
            Interact();
        }

        if (BeforeInteractionComplete && InteractionComplete && !AfterInteractionComplete)
        {
            // OnDone is raised on every frame until AfterInteraction reports completion.
            OnDone();
            AfterInteraction();
        }

        if (BeforeInteractionComplete && InteractionComplete && AfterInteractionComplete)
        {
            OnSatisfied();
            // Ends the loop; starting again requires setting interactionStarted anew.
            interactionStarted = false;
        }
    }

    public virtual void BeforeInteraction()
    {
        BeforeInteractionComplete = true;
    }

    public virtual void Interact()
    {
        InteractionComplete = true;
    }

    public virtual void AfterInteraction()
    {
        AfterInteractionComplete = true;
    }

    public virtual void OnUpdate()
    {

    }
}
