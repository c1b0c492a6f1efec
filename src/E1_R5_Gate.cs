/*
 * Moves a gate mask up or down between ClosedY and OpenY. OpenGate and CloseGate set a moving
 * state and the start flag. Update then steps the mask with MoveTowards at barSpeed units per
 * second; on exact arrival it sets the rest state, raises GateOpen or GateClosed and clears start.
 * SetState instead snaps the mask for restored progress and raises no event.
 */
using UnityEngine;

public class E1_R5_Gate : MonoBehaviour
{
    public GameObject mask;

    public State gateState = State.Closed;

    public float OpenY;
    public float ClosedY = 5.5f;

    public float barSpeed = 1f;

    public string soundName;

    /// <summary>
    /// start gates all motion in Update. isSoundPlayed is never reset, so soundName plays only on
    /// this instance's first opening.
    /// </summary>
    bool start;
    bool isSoundPlayed;

    public delegate void GateOpenHandler(E1_R5_Gate gate);
    public event GateOpenHandler GateOpen;

    protected virtual void OnGateOpen(E1_R5_Gate gate)
    {
        if (GateOpen != null)
        {
            GateOpen(gate);
        }
    }

    public delegate void GateClosedHandler(E1_R5_Gate gate);
    public event GateOpenHandler GateClosed;

    protected virtual void OnGateClosed(E1_R5_Gate gate)
    {
        if (GateClosed != null)
        {
            GateClosed(gate);
        }
    }

    void Start()
    {

    }


    public void OpenGate()
    {
        gateState = State.Openning;

        start = true;
    }

    public void CloseGate()
    {
        gateState = State.Closing;

        start = true;
    }

    /// <summary>
    /// Open or Closed snaps the mask and stops motion. Openning or Closing only records the state,
    /// and the mask moves only if start is already set.
    /// </summary>
    public void SetState(State state)
    {
        gateState = state;

        if (state == State.Closed)
        {
            gateState = State.Closed;

            Vector3 pos = mask.transform.localPosition;
            pos.y = ClosedY;
            mask.transform.localPosition = pos;

            start = false;
        }
        else if (state == State.Open)
        {
            gateState = State.Open;

            Vector3 pos = mask.transform.localPosition;
            pos.y = OpenY;
            mask.transform.localPosition = pos;

            start = false;
        }
    }



    void Update()
    {
        if (start)
        {
            if (gateState == State.Openning)
            {
                OpennigBar();
            }
            else if (gateState == State.Closing)
            {
                ClosingBar();
            }

            // Exact equality works because both movers either snap or use MoveTowards, which lands
            // exactly on the target. Motion runs before this check, so an opening gate has already
            // left ClosedY by the time it is tested.
            if (mask.transform.localPosition.y == ClosedY && gateState != State.Closed && gateState != State.Open)
            {
                gateState = State.Closed;
                OnGateClosed(this);

                start = false;
            }
            else if (mask.transform.localPosition.y == OpenY && gateState != State.Closed && gateState != State.Closed)
            {
                gateState = State.Open;
                OnGateOpen(this);

                start = false;
            }
        }
    }

    /// <summary>
    /// Example: mask at 5.5, OpenY 0, barSpeed 1 at 50 frames per second moves 0.02 per frame,
    /// about 5.5 s to open. A mask already at or below OpenY is snapped to it.
    /// </summary>
    void OpennigBar()
    {
        if (!isSoundPlayed)
        {
            GlobalProperties.AudioManager.Play(soundName);
            isSoundPlayed = true;
        }

        if (mask.transform.localPosition.y <= OpenY)
        {
            Vector3 pos = mask.transform.localPosition;
            pos.y = OpenY;
            mask.transform.localPosition = pos;
        }
        else
        {
            Vector3 pos = mask.transform.localPosition;
            pos.y = OpenY;
            mask.transform.localPosition = Vector3.MoveTowards(mask.transform.localPosition, pos, Time.deltaTime * barSpeed);
        }
    }

    /// <summary>
    /// Mirrors OpennigBar toward ClosedY, without a sound.
    /// </summary>
    void ClosingBar()
    {
        if (mask.transform.localPosition.y >= ClosedY)
        {
            Vector3 pos = mask.transform.localPosition;
            pos.y = ClosedY;
            mask.transform.localPosition = pos;
        }
        else
        {
            Vector3 pos = mask.transform.localPosition;
            pos.y = ClosedY;
            mask.transform.localPosition = Vector3.MoveTowards(mask.transform.localPosition, pos, Time.deltaTime * barSpeed);
        }
    }




    public enum State
    {
        Open,
        Closed,
        Openning,
        Closing
    }
}
