/*
 * Room-exit trigger: when any collider enters, it asks GameController to load the configured
 * episode and room, records the agent's entry direction, node names, position and path name in
 * GlobalProperties, then raises OnTriggered.
 */
using UnityEngine;

public class NavLoadRoomSensor : MonoBehaviour
{
    public delegate void OnTriggeredHandler();
    public event OnTriggeredHandler OnTriggered;

    protected virtual void Triggered()
    {
        if (OnTriggered != null)
            OnTriggered();
    }


    public Vector2 agentPosition;
    public string originNode;
    public string destinationNode;
    public GlobalProperties.Direction agentDirection;
    public int episodeNumber = 1;
    public int roomNumber = 1;
    public string pathName = "Path (1)";

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // LOAD AND SHOW
        GlobalProperties.GameController.LoadRoom(
            episodeNumber,
            roomNumber);

        // These entry values are written after LoadRoom has been called and before OnTriggered
        // subscribers run.
        GlobalProperties.EntryDirection = agentDirection;
        GlobalProperties.EntryOriginNode = originNode;
        GlobalProperties.EntryDestinationNode = destinationNode;
        GlobalProperties.EntryRoomPosition = agentPosition;
        GlobalProperties.EntryPathName = pathName;

        Triggered();
    }
}
