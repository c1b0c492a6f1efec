/*
 * Shows the puzzle helper sprite at the position of the scene's HelperPositionMarker. The helper
 * copies the marker's sorting order, scale and position, but only while the helper is fully in its
 * "Hide" state. Invisible triggers the hide animation.
 */
using UnityEngine;


public class PuzzleHelp : MonoBehaviour
{
    public Animator animator;

    public static string currentHelp;

    public void Show()
    {
        // Showing from any other state, or mid-transition, is ignored, so repeated calls do not
        // restart the animation.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Hide") && !animator.IsInTransition(0))
        {
            HelperPositionMarker helperPosMarker = GameObject.FindObjectOfType<HelperPositionMarker>();
           
            // Scenes with no marker never show the helper.
            if (helperPosMarker == null)
                return;

            GameObject helpPos = helperPosMarker.gameObject;

            animator.GetComponentInChildren<SpriteRenderer>().sortingOrder = helpPos.GetComponent<HelperPositionMarker>().layerOrder;

            // The marker's world position is written into this transform's local position.
            transform.localPosition = helpPos.transform.position;
            // Uses the marker's single scale for both x and y and keeps this object's z scale.
            transform.localScale = new Vector3((helpPos.GetComponent<HelperPositionMarker>().scale), helpPos.GetComponent<HelperPositionMarker>().scale, transform.localScale.z);
            animator.SetTrigger("Show");
        }
    }

    public void Invisible()
    {
        animator.SetTrigger("Invisible");
    }
}
