/*
 * Shows a picked-up item's inventory sprite in a popup driven by the Animator bool "Open"; Start
 * hides the popup by zeroing its scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoPopUp : MonoBehaviour
{
    private Animator animator;
    private Vector3 scale;

    public Image image;

    // Use this for initialization
    private void Start()
    {
        animator = GetComponent<Animator>();
        scale = transform.localScale;
        transform.localScale = Vector3.zero;
    }

    public void ShowPopUp(GameObject item)
    {
        // The passed object must carry an Item component.
        image.sprite = item.GetComponent<Item>().inventorySprite;
        animator.SetBool("Open", true);
    }

    public void HidePopUp()
    {
        animator.SetBool("Open", false);
    }

    private void OnMouseDown()
    {
        HidePopUp();
    }

    // Update is called once per frame
    private void Update()
    {
        // Keeps "Open" false while the PopUpClose state plays.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("PopUpClose"))
            animator.SetBool("Open", false);
    }
}
