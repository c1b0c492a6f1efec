/*
 * Shows a saving icon by scaling it up, then shrinks it back to zero after savingTime seconds.
 * Show raises ShowIcon but never HideIcon, and its timed shrink is silent. Hide shrinks the icon
 * at once and raises HideIcon.
 */
using System.Collections;
using UnityEngine;

public class SaveGameIcon : MonoBehaviour
{

    public Vector3 scale;
    public float savingTime = 2f;

    public delegate void ShowIconHandler();
    public event ShowIconHandler ShowIcon;
    protected virtual void OnShowIcon()
    {
        if (ShowIcon != null)
        {
            ShowIcon();
        }
    }

    public delegate void HideconHandler();
    public event HideconHandler HideIcon;
    protected virtual void OnHideIcon()
    {
        if (HideIcon != null)
        {
            HideIcon();
        }
    }

    public void Show()
    {
        StartCoroutine(Showing());
    }

    IEnumerator Showing()
    {
        transform.localScale = scale;
        OnShowIcon();
        // Each Show call starts its own wait, so overlapping calls hide the icon when the earliest
        // of them finishes.
        yield return new WaitForSeconds(savingTime);
        transform.localScale = Vector3.zero;
    }
    public void Hide()
    {
        transform.localScale = Vector3.zero;
        OnHideIcon();
    }
}
