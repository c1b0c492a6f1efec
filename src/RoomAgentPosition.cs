using UnityEngine;

/// <summary>
/// RoomAgentPosition class is responsible to Agent position and destination in the new room
/// </summary>
public class RoomAgentPosition : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GlobalProperties.GameController.isInputLocked = false;

        if (GlobalProperties.Agent != null)
        {
            if (GlobalProperties.EntryRoomPosition != null)
            {
                //set agent position
                GlobalProperties.Agent.transform.position = GlobalProperties.EntryRoomPosition.Value;

                //set agent direction 
                GlobalProperties.Agent.SetDirection(GlobalProperties.EntryDirection);

                //set agent origin and destination nodes
                try
                {
                    GlobalProperties.Agent.originNode = GameObject.Find(GlobalProperties.EntryOriginNode).GetComponent<NavNode>();
                    GlobalProperties.Agent.DestinationNode = GameObject.Find(GlobalProperties.EntryDestinationNode).GetComponent<NavNode>();
                }
                catch { }

                //find path in this room
                var allpaths = FindObjectsOfType<NavPath>();
                foreach (NavPath path in allpaths)
                {
                    if (path.name == GlobalProperties.EntryPathName)
                    {
                        GlobalProperties.Agent.path = path;
                        break;
                    }
                }

            }
        }
        GlobalProperties.DesolveScreen.FadeIn();
    }
}
