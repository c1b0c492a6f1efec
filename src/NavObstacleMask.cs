/*
 * Each frame sorts the agent behind or in front of an obstacle by height: above the obstacle's y
 * plus threshold its MeshRenderer gets behindLayerOrder, otherwise inFrontLayerOrder.
 */
using UnityEngine;

public class NavObstacleMask : MonoBehaviour
{
    public GameObject obstacle;
    public int behindLayerOrder;
    public int inFrontLayerOrder;

    public float threshold = 0.5f;

    void Update()
    {
        // Example: an obstacle at y 1 with threshold 0.5 puts an agent at y 1.6 behind it and one
        // at y 1.5 in front.
        if (GlobalProperties.Agent.transform.position.y > (obstacle.transform.position.y + threshold))
        {
            var meshRenderer = GlobalProperties.Agent.GetComponent<MeshRenderer>();
            meshRenderer.sortingOrder = behindLayerOrder;
        }
        else
        {
            var meshRenderer = GlobalProperties.Agent.GetComponent<MeshRenderer>();
            meshRenderer.sortingOrder = inFrontLayerOrder;
        }
    }

    void OnDrawGizmos()
    {
        // node (sphere)
        Gizmos.color = Color.magenta;
        // The gizmo marks the dividing height with a sphere and two crossing lines.
        var pos = obstacle.transform.position;
        pos.y = pos.y + threshold;
        Gizmos.DrawWireSphere(pos, 0.2f);

        Gizmos.DrawLine(new Vector3(pos.x, pos.y + 5.0f, 0.0f), new Vector3(pos.x, pos.y - 0.5f));
        Gizmos.DrawLine(new Vector3(pos.x - 5.0f, pos.y, 0.0f), new Vector3(pos.x + 5.0f, pos.y));
    }
}
