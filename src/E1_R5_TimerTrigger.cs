/*
 * Plays a one-time cutscene when the player enters this navigation trigger. The trigger marks
 * global state 3 as changed, saves it, locks input, empties the acid tube and starts a cutscene.
 * Two seconds later the coroutine sets canMove. Update then runs the player agent toward
 * destination each frame, as long as no dialog is open and the reverse timer is idle. On arrival
 * it starts the timer, shows two subtitles and gives control back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class E1_R5_TimerTrigger : MonoBehaviour
{
    /// <summary>
    /// World point the agent runs to. It is also the centre of the editor gizmo.
    /// </summary>
    public Vector2 destination;
    private NavTrigger trigger;
    /// <summary>
    /// Set by WaitForSomeTime after its delay and cleared on arrival. It is the only flag that lets
    /// Update move the agent.
    /// </summary>
    private bool canMove = false;    
    public E1_R5_AcidTube acidTube;

    /// <summary>
    /// Arrival radius in world units around destination.
    /// </summary>
    public float distance = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        trigger = this.GetComponent<NavTrigger>();
        trigger.Triggered += Trigger_Triggered;
    }

    void Trigger_Triggered()
    {
        //Set the right state
        RoomState trapDoorState = GlobalProperties.GameController.RoomSettings
            .Where(c => c.RoomName == "*").First()
            .States.Where(c => c.Id == 3).First();
        RoomSetting globalState = GlobalProperties.GameController.RoomSettings
            .Where(c => c.RoomName == "*").First();

        // trapDoorState and the state set below are the same object in the "*" setting. Once this
        // runs, the guard is false, so entering the trigger again does nothing.
        if(!GlobalProperties.ReverseTimer.isWorking && !trapDoorState.IsChanged)
        {
            
            globalState.States.Where(c => c.Id == 3).First().IsChanged = true;
            GlobalProperties.GameController.SaveRoomSetting(globalState);
            GlobalProperties.GameController.isInputLocked = true;

            AnimatePlayer();
        }
    }

    void AnimatePlayer()
    {
        StartCoroutine(WaitForSomeTime());
    }

    IEnumerator WaitForSomeTime()
    {
        // Takes x and z from the tube's own scale, sets y to zero and applies the result to the
        // child Acid. This collapses the acid level to empty.
        Vector3 acidTubeScale = acidTube.transform.localScale;
        acidTubeScale.y = 0f;
        acidTube.transform.Find("Acid").localScale = acidTubeScale;

        GlobalProperties.GameController.StartCutScene();

        // Movement in Update starts only after this two-second pause.
        yield return new WaitForSeconds(2);        
        canMove = true;
    }

    // Update is called once per frame
    void Update()
    {        
        if(canMove && !GlobalProperties.GameController.IsDialogBoxOpen && !GlobalProperties.ReverseTimer.isWorking)
        {
            // The agent's isEnabled is off while its position is written directly here. It is
            // switched back on at arrival.
            GlobalProperties.Agent.isEnabled = false;
            GlobalProperties.Agent.GetComponent<Animator>().SetFloat("Speed", 2f);
            Vector3 position = GlobalProperties.Agent.transform.position;
            // MoveTowards never overshoots, and each step is runSpeed * deltaTime. Assigning a
            // Vector2 to the position sets z to 0.
            GlobalProperties.Agent.transform.position = Vector2.MoveTowards(position, destination, Time.deltaTime * GlobalProperties.Agent.runSpeed);            
            // Example: with distance 1.0, destination (10,0) and the agent at (9.2,0), the gap is
            // 0.8, which is at most 1, so the agent has arrived.
            if (Vector2.Distance(GlobalProperties.Agent.transform.position, destination) <= distance)
            {
                GlobalProperties.ReverseTimer.StartTimer();
                GlobalProperties.ReverseTimer.gameObject.GetComponent<GlobalAcidMachineTimer>().visible = true;

                GameController.Dialog dialog1 = new GameController.Dialog
                {
                    Index = 1,
                    Time = 4,
                    FaText = ArabicFixerTool.FixLine("اگه زمان تموم بشه بدنم با اسيد از بين مي ره!"),
                    EnText = "If the time runs out, my body will be dissolved.",
                    characterSerial = "EL"
                };

                GameController.Dialog dialog2 = new GameController.Dialog
                {
                    Index = 2,
                    Time = 3,
                    FaText = ArabicFixerTool.FixLine("بايد دستگاه رو از کار بندازم!"),
                    EnText = "I must stop the device.",
                    characterSerial = "EL"
                };

                GlobalProperties.GameController.ShowSubTitle(true, new GameController.Dialog[] {dialog1, dialog2});

                // Clearing canMove stops this block on the next frame, so the timer and subtitles
                // start only once.
                canMove = false;

                GlobalProperties.GameController.EndCutScene();

                GlobalProperties.Agent.Stop();

                GlobalProperties.GameController.isInputLocked = false;

                GlobalProperties.Agent.isEnabled = true;
            }
        }        
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(destination, distance);        
    }
    private void OnDestroy()
    {
        // If Start never ran and trigger is null, the exception is caught and ignored.
        try
        {
            trigger.Triggered -= Trigger_Triggered;
        } catch { }
    }
}
