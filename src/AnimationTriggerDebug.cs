/*
 * Each frame while input is unlocked, puts the agent's animator speed back to its default value if
 * something has changed it.
 */
using UnityEngine;

public class AnimationTriggerDebug : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D collision)
	{
	}
	void Update()
	{
		if (!GlobalProperties.GameController.isInputLocked)
		{
            if (GlobalProperties.Agent.animator.speed != GlobalProperties.Agent.defaultAnimatorSpeed)
            {
                GlobalProperties.Agent.animator.speed = GlobalProperties.Agent.defaultAnimatorSpeed;
            }
		}
    }
}
