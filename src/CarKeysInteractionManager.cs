/*
 * Runs a cutscene after the car keys item is used. The handler locks input, starts the cutscene
 * and sets moveToPosition, and Update then advances through phase flags, checked in priority order
 * with else-if so only one phase runs per frame. The agent walks to node and then left to
 * position, where the camera switches to cameraTarget and WaitToMount hides the agent and sets
 * drive. The van then moves to vanPosition, and WaitForDriving sets isVanOff. The agent is shown
 * again and walks to playerFinalPos1 and then playerFinalPos2, where input is unlocked, the
 * cutscene ends, trapDoor is enabled and OnAnimationComplete is raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

public class CarKeysInteractionManager : MonoBehaviour
{

    #region Variables
    /// <summary>
    /// Raised once the agent reaches playerFinalPos2 at the end of the sequence.
    /// </summary>
    public delegate void OnAnimationCompleteHandler();
    public event OnAnimationCompleteHandler OnAnimationComplete;

    /// <summary>
    /// Units per second for the van's MoveTowards step, scaled by Time.deltaTime.
    /// </summary>
    public float vanSpeed = 1;

    /// <summary>
    /// Agent scale read in Start; it is restored after WaitToMount hides the agent at zero scale
    /// while it is inside the van.
    /// </summary>
    Vector3 playerScale;
    UseItem useCarKeys;

    public Animator vanAnimator;

    /// <summary>
    /// Phase flags for Update. Between phases, while a coroutine waits, none of them is set and
    /// Update does nothing.
    /// </summary>
    bool moveToPosition;
    bool isCarKeysUsed;
    bool isInNodePos;
    bool isAtCarDoor;
    bool drive;
    bool isVanOff;
    public NavNode node;
    public GameObject position;
    public GameObject vanPosition;
    public GameObject playerStartPos;
    public GameObject playerFinalPos1;
    public GameObject playerFinalPos2;
    public GameObject cameraTarget;
    public DoorInteraction trapDoor;

    bool isInFinalPosition1;
    #endregion

    #region Functions

    #region Events
    protected virtual void AnimationComplete()
    {
        if (OnAnimationComplete != null)
        {
            OnAnimationComplete();
        }
    }

    void Start()
    {
        playerScale = GlobalProperties.Agent.transform.localScale;

        useCarKeys = GetComponent<UseItem>();
        // The keys handler starts the sequence; both subscriptions are removed in OnDestroy.
        useCarKeys.OnAfterItemUsed += UseCarKeys_OnAfterItemUsed;

        node.OnCollidedWithNode += Node_OnCollidedWithNode;
    }

    private void Node_OnCollidedWithNode(NavNode node)
    {

    }

    private void UseCarKeys_OnAfterItemUsed()
    {
        // Stops the agent before Update takes over its position directly.
        GlobalProperties.Agent.Stop();

        GlobalProperties.GameController.isInputLocked = true;
        GlobalProperties.GameController.StartCutScene();

        moveToPosition = true;
        isCarKeysUsed = true;
        // Keeps the walk animation on while Update moves the agent by position.
        GlobalProperties.Agent.animator.SetFloat("Speed", 1);

        // Disabling the keys item keeps the sequence from being triggered twice.
        useCarKeys.IsEnabled = false;
    }

    private void OnDestroy()
    {
        try
        {
            useCarKeys.OnAfterItemUsed -= UseCarKeys_OnAfterItemUsed;
            node.OnCollidedWithNode -= Node_OnCollidedWithNode;
        }
        catch { }
    }

    void Update()
    {
        var agentPos = GlobalProperties.Agent.transform.position;

        if (moveToPosition)
        {
            // Faces the agent toward the node; an equal x leaves the direction unchanged.
            if (agentPos.x < node.transform.position.x)
                GlobalProperties.Agent.SetDirection(GlobalProperties.Direction.Right);
            else if (agentPos.x > node.transform.position.x)
                GlobalProperties.Agent.SetDirection(GlobalProperties.Direction.Left);

            // MoveTowards never overshoots. At a walkSpeed of 2 and 60 fps, the agent advances
            // about 0.033 units per frame until it lands on the node.
            GlobalProperties.Agent.transform.position = Vector2.MoveTowards(agentPos, node.transform.position, Time.deltaTime * GlobalProperties.Agent.walkSpeed);
            // Tests the position read at the start of the frame, so the phase ends one frame after
            // arrival. It also ends at once if the agent starts to the right of the node.
            if (agentPos.x >= node.transform.position.x)
            {
                moveToPosition = false;
                isInNodePos = true;
                GlobalProperties.Agent.animator.SetFloat("Speed", 1);
            }
        }
        else if (isInNodePos)
        {
            GlobalProperties.Agent.SetDirection(GlobalProperties.Direction.Left);

            // Always faces left and walks toward position; as above, arrival is tested with the
            // position from before the move.
            GlobalProperties.Agent.transform.position = Vector2.MoveTowards(agentPos, position.transform.position, Time.deltaTime * GlobalProperties.Agent.walkSpeed);
            if (agentPos.x <= position.transform.position.x)
            {
                GlobalProperties.Agent.animator.SetFloat("Speed", 0);
                // change camera target here
                Camera.main.GetComponent<CameraFollow>().target = cameraTarget;

                // WaitToMount takes 3.2 seconds in all before it sets drive.
                StartCoroutine(WaitToMount());
                isInNodePos = false;
            }
        }
        else if (drive)
        {
            // Drive is set true on every frame of the move and reset to false on arrival.
            vanAnimator.SetBool("Drive", true);
            var vanPos = vanAnimator.gameObject.transform.position;

            // Moves the object holding vanAnimator at vanSpeed. Arrival means x at or beyond
            // vanPosition, so a target to the left ends the phase on the first frame.
            vanAnimator.gameObject.transform.position = Vector2.MoveTowards(vanPos, vanPosition.transform.position, Time.deltaTime * vanSpeed);
            if (vanPos.x >= vanPosition.transform.position.x)
            {
                // The agent is teleported to playerStartPos while still at zero scale, and the
                // camera follows it again.
                StartCoroutine(WaitForDriving());
                drive = false;
                // change camera back
                Camera.main.GetComponent<CameraFollow>().target = GlobalProperties.Agent.gameObject;
                GlobalProperties.Agent.transform.position = playerStartPos.transform.position;
                vanAnimator.SetBool("Drive", false);
            }
        }
        else if (isVanOff)
        {
            // Restoring playerScale makes the agent visible again after WaitToMount hid it.
            GlobalProperties.Agent.animator.SetFloat("Speed", 1);
            GlobalProperties.Agent.transform.localScale = playerScale;

            agentPos = GlobalProperties.Agent.transform.position;

            if (agentPos.x < playerFinalPos1.transform.position.x)
                GlobalProperties.Agent.SetDirection(GlobalProperties.Direction.Right);
            else if (agentPos.x > playerFinalPos1.transform.position.x)
                GlobalProperties.Agent.SetDirection(GlobalProperties.Direction.Left);

            GlobalProperties.Agent.transform.position = Vector2.MoveTowards(agentPos, playerFinalPos1.transform.position, Time.deltaTime * GlobalProperties.Agent.walkSpeed);
            // Uses <=, so a playerFinalPos1 to the right of the agent ends this phase on the first
            // frame.
            if (agentPos.x <= playerFinalPos1.transform.position.x)
            {
                isVanOff = false;
                isInFinalPosition1 = true;
            }
        }
        else if (isInFinalPosition1)
        {
            GlobalProperties.Agent.animator.SetFloat("Speed", 1);
            GlobalProperties.Agent.transform.localScale = playerScale;

            agentPos = GlobalProperties.Agent.transform.position;

            if (agentPos.x < playerFinalPos2.transform.position.x)
                GlobalProperties.Agent.SetDirection(GlobalProperties.Direction.Right);
            else if (agentPos.x > playerFinalPos2.transform.position.x)
                GlobalProperties.Agent.SetDirection(GlobalProperties.Direction.Left);

            GlobalProperties.Agent.transform.position = Vector2.MoveTowards(agentPos, playerFinalPos2.transform.position, Time.deltaTime * GlobalProperties.Agent.walkSpeed);
            if (agentPos.x <= playerFinalPos2.transform.position.x)
            {
                isVanOff = false;

                // Undoes what UseCarKeys_OnAfterItemUsed set up: the agent stops and may no longer
                // move, the cutscene ends and input is unlocked.
                GlobalProperties.Agent.Stop();
                GlobalProperties.Agent.canMove = false;

                GlobalProperties.GameController.EndCutScene();
                GlobalProperties.GameController.isInputLocked = false;

                isCarKeysUsed = false;
                isInFinalPosition1 = false;

                // The trap door becomes usable only after the whole sequence has finished.
                trapDoor.IsEnabled = true;

                AnimationComplete();
            }
        }
    }

    /// <summary>
    /// After one second the agent is hidden and the van gets the DriveIdle trigger; 2.2 seconds
    /// later, drive starts the van's movement phase.
    /// </summary>
    System.Collections.IEnumerator WaitToMount()
    {
        yield return new WaitForSeconds(1);
        GlobalProperties.Agent.transform.localScale = Vector3.zero;
        vanAnimator.SetTrigger("DriveIdle");

        yield return new WaitForSeconds(2.2f);
        isInNodePos = false;
        drive = true;
    }

    /// <summary>
    /// One second after arrival the van switches from Drive to End, and one more second later
    /// isVanOff starts the agent's walk out.
    /// </summary>
    System.Collections.IEnumerator WaitForDriving()
    {
        yield return new WaitForSeconds(1);
        vanAnimator.SetBool("Drive", false);
        vanAnimator.SetBool("End", true);

        yield return new WaitForSeconds(1);
        drive = false;
        isVanOff = true;
    }
    #endregion

    #endregion    
}
