/*
 * Adjusts the main camera once, at Start. It either resizes the orthographic height from a stored
 * half-width or shifts the camera sideways, and in both branches it adds -10 to the camera's
 * starting z. adaptPosition sets the direction of the shift: -1, 0 for no shift, or 1.
 */
using UnityEngine;

public class cameraZoomController : MonoBehaviour
{
    Vector3 cameraPos;
    public bool maintainWidth = true;
    float defaultHeight;
    float defaultWidth = 5;
    float defaultAspectRatio;

    [Range(-1, 1)]
    public int adaptPosition;

    // Use this for initialization
    void Start()
    {
        // default values
        cameraPos = Camera.main.transform.position;
        defaultAspectRatio = Camera.main.aspect;
        defaultHeight = Camera.main.orthographicSize;
        defaultWidth = Camera.main.aspect * Camera.main.orthographicSize;

        // we adapt the height of the camera to the current ratio so that the width will stay the same in all resolutions
        cameraPos = Camera.main.transform.position;
        if (maintainWidth)
        {
            Camera.main.orthographicSize = defaultWidth / Camera.main.aspect;
            // Example: with adaptPosition 1, defaultHeight 5 and a new size of 6, the camera moves
            // down by 1 unit.
            Camera.main.transform.position = cameraPos + new Vector3(0, adaptPosition * (defaultHeight - Camera.main.orthographicSize), -10);
        }
        else
        {
            Camera.main.transform.position = cameraPos + new Vector3(adaptPosition * (defaultAspectRatio * Camera.main.orthographicSize - Camera.main.aspect * Camera.main.orthographicSize), 0, -10);
        }

    }

    // Update is called once per frame
    void Update()
    {
    }
}
