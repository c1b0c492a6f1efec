/*
 * Watches the distance from this object to target each frame. It raises Triggered once when the
 * target comes within distance. It raises TargetLost while the target stays out of range, and when
 * hasReset is true that re-arms the trigger.
 */
using UnityEngine;
using Object = UnityEngine.Object;
public class NavTrigger : MonoBehaviour
{
    public GameObject target;
    public float distance = 1f;
    public bool hasReset = true;
    internal bool triggered;

    public delegate void TriggeredHandler();
    public event TriggeredHandler Triggered;
    protected virtual void OnTriggered()
    {
        // The triggered latch is set only when Triggered has a subscriber, so with no subscribers
        // nothing is recorded.
        if (Triggered != null)
            if (!triggered)
            {
                triggered = true;
                Triggered();
            }
    }

    public delegate void TargetLostHandler();
    public event TargetLostHandler TargetLost;
    protected virtual void OnTargetLost()
    {
        // Does not check triggered, so TargetLost is raised on every frame the target is out of
        // range, not only when it leaves.
        if (hasReset)
            if (TargetLost != null)
            {
                triggered = false;
                TargetLost();
            }
    }

    private void Update()
    {
        // Vector2.Distance ignores z, so only the x/y gap counts. Target must be assigned or this
        // throws each frame.
        var dist = Vector2.Distance(target.transform.position, transform.position);
        if (dist <= distance)
        {
            OnTriggered();
        }
        else
        {
            OnTargetLost();
        }
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, distance);
    }
}
