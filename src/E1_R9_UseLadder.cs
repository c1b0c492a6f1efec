/*
 * When the ladder interaction reports done, this sets flag 6 of the shared "*" room setting. No
 * save is made here, so the change lives only on the object FindRoomSetting returned until
 * something else saves.
 */
using System.Linq;
using UnityEngine;
public class E1_R9_UseLadder : MonoBehaviour
{
    public DoorInteraction ladderInteraction;
    // Use this for initialization
    void Start()
    {
        ladderInteraction.IsDone += LadderInteraction_IsDone;
    }

    private void LadderInteraction_IsDone()
    {
        GlobalProperties.GameController.FindRoomSetting("*")
                .States
                .Where(c => c.Id == 6)
                .First().IsChanged = true;
    }

    private void OnDestroy()
    {
        try
        {
            ladderInteraction.IsDone -= LadderInteraction_IsDone;
        }
        catch
        {

        }
    }
}
