/*
 * Stops the power generator sound when the player goes through any of the listed doors. Start
 * subscribes Door_IsDone to each door's DoorInteraction.IsDone and NavLoadRoomSensor.OnTriggered,
 * where those components exist. OnDestroy removes the same handlers.
 */
using UnityEngine;

public class E1_R4_StopPowerGeneratorSound : MonoBehaviour
{
    public GameObject[] doors;
    // Use this for initialization
    void Start()
    {
        foreach (GameObject d in doors)
        {
            // A door may have either component or both. A door that has both gets two
            // subscriptions, and both lead to the same Stop call.
            DoorInteraction di = d.GetComponent<DoorInteraction>();
            NavLoadRoomSensor nc = d.GetComponent<NavLoadRoomSensor>();
            if (di != null)
            {
                di.IsDone += Door_IsDone;
            }
            if (nc != null)
            {
                nc.OnTriggered += Door_IsDone;
            }
        }

    }

    private void OnDestroy()
    {
        // An exception here is swallowed, and it also ends the loop, so any remaining doors are
        // not unsubscribed.
        try
        {
            foreach (GameObject d in doors)
            {
                DoorInteraction di = d.GetComponent<DoorInteraction>();
                NavLoadRoomSensor nc = d.GetComponent<NavLoadRoomSensor>();
                if (di != null)
                {
                    di.IsDone -= Door_IsDone;
                }
                if (nc != null)
                {
                    nc.OnTriggered -= Door_IsDone;
                }
            }
        }
        catch
        {

        }
    }
    private void Door_IsDone()
    {
        GlobalProperties.AudioManager.Stop("FX_PowerGenerator");
    }

    void Update()
    {

    }
}
