/*
 * Trigger gate that, while the configured layer object stays inside it, sets the MeshRenderer on
 * that object's parent to the configured sorting order; other colliders are ignored.
 */
using UnityEngine;

public class NavLayerOrderGate : MonoBehaviour
{
    private Collider2D gate;

    [Space]
    [Header("Orders")]
    public int order;

    [Space]
    [Header("Objects")]
    public GameObject layer;

    public NavLayerOrderGate()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.GetInstanceID() == layer.GetInstanceID())
        {
            // The layer object needs a parent that carries a MeshRenderer.
            var meshRenderer = layer.transform.parent.GetComponent<MeshRenderer>();
            meshRenderer.sortingOrder = order;
        }
    }
}
