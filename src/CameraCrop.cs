/*
 * Every frame, sets the camera's viewport rect so the picture keeps targetAspect, centred, with
 * empty bands on the sides or on the top and bottom.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraCrop : MonoBehaviour
{
    public Vector2 targetAspect = new Vector2(16, 9);
    private Camera _camera;

    // Use this for initialization
    void Start()
    {
        _camera = GetComponent<Camera>();
    }

    public void UpdateCrop()
    {
        float aspectRatio = (float)Screen.width / Screen.height;

        float targetRatio = targetAspect.x / targetAspect.y;

        // Approximately keeps the full rect when the ratios differ only by float rounding.
        if (Mathf.Approximately(aspectRatio, targetRatio))
        {
            _camera.rect = new Rect(0, 0, 1, 1);
        }
        else if (aspectRatio > targetRatio)
        {
            // Example: a 2560x1080 screen (ratio 2.37) against 16:9 (1.78) gives a width of 0.75
            // and an offset of 0.125 on each side.
            float letterbox = (targetRatio / aspectRatio);
            float removedWidthOnEachSide = (1 - letterbox) / 2;
            _camera.rect = new Rect(removedWidthOnEachSide, 0, letterbox, 1);
        }
        else
        {
            float pillarbox = (aspectRatio / targetRatio);
            float removedHeightOnBothSides = (1 - pillarbox) / 2;
            _camera.rect = new Rect(0, removedHeightOnBothSides, 1, pillarbox);
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateCrop();
    }
}
