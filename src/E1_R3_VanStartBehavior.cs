using UnityEngine;

public class E1_R3_VanStartBehavior : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        GlobalProperties.AudioManager.Play("FX_CarStart", false);
    }
}
