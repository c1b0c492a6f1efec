using UnityEngine;


public class E1_R0_CutRope : MonoBehaviour
{
    public GameObject player;

    Animator animator;

    // Use this for initialization
    void Start()
    {
        animator = player.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }


    void OnMouseDown()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsTag("CanUseKnife"))
        {
            animator.SetTrigger("CutRope");
        }
    }
}
