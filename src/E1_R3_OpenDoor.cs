/*
 * Plays FX_CarDoor through the global audio manager each time the animator state this behaviour is
 * attached to is entered.
 */
using UnityEngine;

public class E1_R3_OpenDoor : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        GlobalProperties.AudioManager.Play("FX_CarDoor", false);
    }
}
