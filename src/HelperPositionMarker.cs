/*
 * Draws a magenta wire square of side scale at this object in the editor; layerOrder is not read
 * here.
 */
using UnityEngine;

public class HelperPositionMarker : MonoBehaviour
{
    public float scale;
    public int layerOrder;

    void OnDrawGizmos(){
        Gizmos.color = Color.magenta;
        var size = new Vector3(scale,scale,0);
        Gizmos.DrawWireCube(transform.position, size);
    }
}
