/*
 * Mirrors this object horizontally each frame so it faces the agent: the x scale is positive while
 * the agent is at or to the right of it and negative otherwise. The scale's magnitude is kept.
 */
using UnityEngine;

public class Ghost_EL_General : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (GlobalProperties.Agent.transform.position.x >= transform.position.x){
            Vector3 currentScale = transform.localScale;
            currentScale.x = Mathf.Abs(currentScale.x);
            transform.localScale = currentScale;
        }
        else{
            Vector3 currentScale = transform.localScale;
            currentScale.x = -Mathf.Abs(currentScale.x);
            transform.localScale = currentScale;
        }
    }
}
