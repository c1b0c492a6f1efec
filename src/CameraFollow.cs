/*
 * Keeps an orthographic camera trailing a target object and easing its size toward a zoom limit.
 * Start scales both the current camera size and maxSize by the ratio between a reference aspect of
 * 1.7777778 and the actual screen aspect. LateUpdate then moves size and position a step each
 * frame. It raises OnCameraHasMaxZoomSize the first time the size lands exactly on maxSize.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Serves two roles: the zoom rate in size units per second, and the multiplier on
    /// Time.deltaTime for the position Lerp. Zero freezes both.
    /// </summary>
    [SerializeField]
    float followSpeed;

    /// <summary>
    /// The min and max fields clamp the followed point (target plus offset), not the visible edges
    /// of the camera.
    /// </summary>
    [SerializeField]
    internal float xMax;

    [SerializeField]
    internal float yMax;

    [SerializeField]
    internal float xMin;

    [SerializeField]
    internal float yMin;

    [SerializeField]
    internal bool isEnabled = true;

    [SerializeField]
    internal float maxSize = 4;

    [SerializeField]
    internal Vector2 offset;

    public GameObject target;

    float deltaSize;
    /// <summary>
    /// Set when the zoom event fires and never cleared here, so the event is raised at most once
    /// per component.
    /// </summary>
    bool isInPlace;

    #region Declaration
    public delegate void OnCameraHasMaxZoomSizeHandler();
    public event OnCameraHasMaxZoomSizeHandler OnCameraHasMaxZoomSize;

    protected virtual void CameraHasMaxZoomSize()
    {
        if (OnCameraHasMaxZoomSize != null)
        {
            OnCameraHasMaxZoomSize();
        }
    }
    #endregion

    void Start()
    {
        if (target == null)
        {
            // With no target assigned in the inspector, the camera follows the agent.
            target = GlobalProperties.Agent.gameObject;
        }

        // Normalize camera size per screen size
        var screenRatio = Screen.width / (float)Screen.height;
        var targetRatio = 1.7777778f;
        // For example, a 1024x768 screen gives 1.7777778 / 1.3333 ≈ 1.333, so size and maxSize
        // grow by a third; a 1920x1080 screen gives a factor of about 1.
        var differenceInSize = targetRatio / screenRatio;
        var diff = Mathf.Abs(differenceInSize);

        GetComponent<Camera>().orthographicSize *= diff;
        deltaSize = GetComponent<Camera>().orthographicSize;

        maxSize *= diff;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // At followSpeed 2 and 60 fps, the Lerp factor is about 0.033, so the camera covers
        // roughly 3% of the remaining gap each frame; z is kept as it is.
        if (isEnabled)
        {
            // Change camera size gradually
            GetComponent<Camera>().orthographicSize = Mathf.MoveTowards(GetComponent<Camera>().orthographicSize, maxSize, Time.deltaTime * followSpeed);

            // Change the position of camera from current to target gradually
            transform.position =
                Vector3.Lerp(transform.position,
                            new Vector3(Mathf.Clamp(target.transform.position.x + offset.x, xMin, xMax),
                                        Mathf.Clamp(target.transform.position.y + offset.y, yMin, yMax),
                                        transform.position.z),
                            Time.deltaTime * followSpeed
                );

            // Exact equality is reliable here because MoveTowards returns maxSize itself once the
            // remaining distance fits in one step.
            if (GetComponent<Camera>().orthographicSize == maxSize && !isInPlace)
            {
                isInPlace = true;
                CameraHasMaxZoomSize();
            }
        }
    }

    void OnDrawGizmos()
    {

    }
}
