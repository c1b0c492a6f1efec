/*
 * Turns left-mouse input into game events each frame. A press checks for a double click against
 * the previous press time. DoCheckClick then offers the click first to UI under UICanvas, then to
 * 2D colliders on the listed layers, and finally to the screen as a whole, stopping early when the
 * matching overlap flag is set and something was hit. Holding the button tracks a start point for
 * horizontal swipes, and release raises click-end and swipe-end events. The before-click, screen,
 * object, UI and swipe-direction handlers return early while GameController.isInputLocked is set.
 * Double-click, swipe-end, click-end and the WithoutLockPermission events are not gated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One raycast hit: index is its position among the hits kept by that check, and layer is a layer
/// name.
/// </summary>
public class ClickData
{
    public int index;
    public GameObject itemObject;
    public string layer;
}

public class ClickDetector : MonoBehaviour
{

    [Space]
    [Header("Settings")]
    [Tooltip("UI canvas object on the scene with 'EventSystem' and 'GraphicRayCaster' components. Add these components on canvas object itself!")]
    public GameObject UICanvas;

    /// <summary>
    /// When true, a UI hit keeps the click from reaching world objects and the plain screen
    /// handler.
    /// </summary>
    public bool UIOverlap = true;
    /// <summary>
    /// When true, a world-object hit keeps the click from reaching the plain screen handler.
    /// </summary>
    public bool objectOverlap = true;

    [Space]
    [Header("Swipe")]
    public float swipeThreshold = 1.0f;

    [Space]
    [Header("World Objects Layers")]
    public List<string> layers = new List<string>();

    #region Decalrations
    public delegate void DoubleClickHandler(Vector2 worldPosition);

    public event DoubleClickHandler DoubleClick;

    /// <summary>
    /// Receives the screen-space mouse position, not a world point.
    /// </summary>
    protected virtual void OnDoubleClick(Vector2 worldPosition)
    {
        if (DoubleClick != null)
        {
            DoubleClick(worldPosition);
        }
    }

    public delegate void DoubleClickMissedHandler(Vector2 worldPosition);
    public event DoubleClickHandler DoubleClickMissed;

    protected virtual void OnDoubleClickMissed(Vector2 worldPosition)
    {
        if (DoubleClickMissed != null)
        {
            DoubleClickMissed(worldPosition);
        }
    }


    public delegate void BeforeScreenClickedEventHandler(Vector2 clickPosition);
    public event BeforeScreenClickedEventHandler BeforeScreenClicked;

    /// <summary>
    /// Called from DoCheckClick with the world position; the implicit Vector3-to-Vector2 conversion
    /// drops z.
    /// </summary>
    protected virtual void OnBeforeScreenClicked(Vector2 clickPosition)
    {
        if (GlobalProperties.GameController.isInputLocked)
        {
            return;
        }

        if (BeforeScreenClicked != null)
        {
            BeforeScreenClicked(clickPosition);
        }
    }

    public delegate void BeforeScreenClickedWithoutLockPermissionHandler(Vector3 worldPosition);

    public event BeforeScreenClickedWithoutLockPermissionHandler BeforeScreenClickedWithoutLockPermission;

    protected virtual void OnBeforeScreenClickedWithoutLockPermission(Vector3 worldPostion)
    {
        if (BeforeScreenClickedWithoutLockPermission != null)
        {
            BeforeScreenClickedWithoutLockPermission(worldPostion);
        }
    }

    public delegate void ScreenClickedEventHandler(Vector2 clickPosition);
    public event ScreenClickedEventHandler ScreenClicked;

    protected virtual void OnScreenClicked(Vector2 clickPosition)
    {
        if (GlobalProperties.GameController.isInputLocked)
        {
            return;
        }

        if (ScreenClicked != null)
        {
            ScreenClicked(clickPosition);
        }
    }

    public delegate void GameObjectClickedEventHandler(List<ClickData> clickData, Vector2 worldClickPosition);
    public event GameObjectClickedEventHandler GameObjectClicked;

    protected virtual void OnGameObjectClicked(List<ClickData> clickData, Vector2 worldClickPosition)
    {
        // Suppressed while input is locked, or when LockExceptions is non-empty and none of the
        // clicked objects is in it. Example: with only object A excepted, a click hitting just B
        // is dropped, while one hitting A and B delivers both entries.
        if (GlobalProperties.GameController.isInputLocked ||
            (
                (GlobalProperties.GameController.LockExceptions != null &&
                GlobalProperties.GameController.LockExceptions.Length > 0) &&
                clickData.Where(c => GlobalProperties.GameController.LockExceptions.Any(d => d.gameObject.GetInstanceID() == c.itemObject.GetInstanceID())).Count() == 0
                )
            )
        {
            return;
        }

        if (GameObjectClicked != null)
        {
            GameObjectClicked(clickData, worldClickPosition);
        }
    }

    public delegate void UIElementClickedEventHandler(List<ClickData> clickData);
    public event UIElementClickedEventHandler UIElementClicked;

    protected virtual void OnUIElementClicked(List<ClickData> clickData)
    {
        if (GlobalProperties.GameController.isInputLocked)
        {
            return;
        }

        if (UIElementClicked != null)
        {
            UIElementClicked(clickData);
        }
    }

    public delegate void SwipeLeftHandler();
    /// <summary>
    /// A public delegate field rather than an event, so outside code can invoke it directly or
    /// replace every subscriber by assigning with =.
    /// </summary>
    public SwipeLeftHandler SwipeLeft;

    protected virtual void OnSwipeLeft()
    {
        if (GlobalProperties.GameController.isInputLocked)
        {
            return;
        }

        if (SwipeLeft != null)
        {
            SwipeLeft();
        }
    }

    public delegate void SwipeRightHandler();
    public SwipeLeftHandler SwipeRight;

    protected virtual void OnSwipeRight()
    {
        if (GlobalProperties.GameController.isInputLocked)
        {
            return;
        }

        if (SwipeRight != null)
        {
            SwipeRight();
        }
    }

    public delegate void SwipeLeftWithoutLockPermissionHandler();
    public event SwipeLeftWithoutLockPermissionHandler SwipeLeftWithoutLockPermission;

    protected virtual void OnSwipeLeftWithoutLockPermission()
    {
        if (SwipeLeftWithoutLockPermission != null)
        {
            SwipeLeftWithoutLockPermission();
        }
    }

    public delegate void SwipeRightWithoutLockPermissionHandler();
    public event SwipeRightWithoutLockPermissionHandler SwipeRightWithoutLockPermission;

    protected virtual void OnSwipeRightWithoutLockPermission()
    {
        if (SwipeRightWithoutLockPermission != null)
        {
            SwipeRightWithoutLockPermission();
        }
    }

    public delegate void SwipeEndHandler();
    public event SwipeEndHandler SwipeEnd;

    protected virtual void OnSwipeEnd()
    {
        if (SwipeEnd != null)
        {
            SwipeEnd();
        }
    }

    public delegate void ClickEndHandler(Vector2 position);
    public event ClickEndHandler ClickEnd;

    protected virtual void OnClickEnd(Vector2 position)
    {
        if (ClickEnd != null)
        {
            ClickEnd(position);
        }
    }

    public delegate void ClickEndWithoutLockPermissionHandler(Vector2 position);
    public event ClickEndHandler ClickEndWithoutLockPermission;

    protected virtual void OnClickEndWithoutLockPermission(Vector2 position)
    {
        if (ClickEndWithoutLockPermission != null)
        {
            ClickEndWithoutLockPermission(position);
        }
    }
    #endregion

    /// <summary>
    /// In seconds. Because lastClickTime moves on every press, presses at 0, 0.2 and 0.4 s raise
    /// DoubleClick twice.
    /// </summary>
    private float doubleClickThreshold = .3f;
    private float lastClickTime = 0;

    /// <summary>
    /// Null while no gesture is tracked. It is set on the first held frame and cleared on release
    /// or after a hold longer than one second.
    /// </summary>
    Vector2? startPos = null;
    Vector2 endPos;

    Vector2 lastEndPos;

    float startTime;
    float endTime;

    int clickCount = 0;

    float time;

    // Update is called once per frame
    void Update()
    {
        // Both branches run DoCheckClick; only the event raised before it differs.
        if (Input.GetMouseButtonDown(0))
        {
            if (Time.time - lastClickTime < doubleClickThreshold)
            {
                OnDoubleClick(Input.mousePosition);
                DoCheckClick();
            }
            else
            {
                OnDoubleClickMissed(Input.mousePosition);
                DoCheckClick();
            }

            // Recorded after the check so the next press is measured against this one.
            lastClickTime = Time.time;
        }

        if (Input.GetMouseButton(0))
        {
            if (startPos == null)
            {
                startPos = Input.mousePosition;
                startTime = Time.time;
            }

            endPos = Input.mousePosition;
            endTime = Time.time;

            // A hold longer than one second restarts the gesture: startPos clears, SwipeEnd fires,
            // and the next held frame records a fresh start. A long press therefore raises
            // SwipeEnd roughly once a second.
            if (endTime - startTime > 1)
            {
                startPos = null;
                OnSwipeEnd();
            }

            lastEndPos = endPos;
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Cleared first so the swipe check below does not run on the release frame.
            startPos = null;

            OnClickEndWithoutLockPermission(Input.mousePosition);
            OnClickEnd(Input.mousePosition);

            OnSwipeEnd();
        }

        // Swipes count only within 0.3 s of the gesture start. Example: with the start at x=100
        // and threshold 1, a cursor at x=98 inside that window raises a left swipe.
        if (startPos != null && (endTime - startTime) < 0.3f)
        {
            if (endPos.x <= startPos.Value.x - swipeThreshold)
            {
                OnSwipeLeftWithoutLockPermission();

                // Moving the start point and time to now means a continued drag must cross the
                // threshold again before another swipe fires.
                startTime = Time.time;
                startPos = Input.mousePosition;

                OnSwipeLeft();
            }
            else if (endPos.x >= startPos.Value.x + swipeThreshold)
            {
                startTime = Time.time;
                startPos = Input.mousePosition;

                OnSwipeRightWithoutLockPermission();
                OnSwipeRight();
            }
        }
    }

    void DoCheckClick()
    {
        var screenPos = Input.mousePosition;
        // A world point from the main camera, passed to every event below.
        var worldPosition = Camera.main.ScreenToWorldPoint(screenPos);

        // The ungated before-click event runs first, then the lock-gated one, both before any hit
        // testing.
        OnBeforeScreenClickedWithoutLockPermission(worldPosition);
        OnBeforeScreenClicked(worldPosition);

        #region UI check
        if (UICanvas != null)
        {
            GraphicRaycaster gr = UICanvas.GetComponent<GraphicRaycaster>();
            //Get the EventSystem component of the Canvas.
            EventSystem es = UICanvas.GetComponent<EventSystem>();
            List<RaycastResult> raycastResults = new List<RaycastResult>();
            List<ClickData> clickData = new List<ClickData>();
            int index = 0;
            PointerEventData ped = new PointerEventData(es);
            ped.position = screenPos;

            if (gr != null && es != null)
            {
                gr.Raycast(ped, raycastResults);

                foreach (var c in raycastResults)
                {
                    clickData.Add(new ClickData() { index = index, itemObject = c.gameObject, layer = LayerMask.LayerToName(c.gameObject.layer) });
                    index++;
                }


                // An empty UI result falls through to the world check.
                if (clickData.Count > 0)
                {
                    OnUIElementClicked(clickData);

                    if (UIOverlap)
                        return;
                }
            }
        }
        #endregion

        #region World Check
        if (layers != null && layers.Count > 0)
        {
            #region Optimized

            Ray ray = new Ray(worldPosition, new Vector3(0f, 0f, 1f));
            var hits = Physics2D.RaycastAll(ray.origin, ray.direction);
            List<ClickData> clickData = new List<ClickData>();
            int index = 0;

            foreach (var hit in hits)
            {
                int layer = hit.transform.gameObject.layer;

                // Each hit's layer is matched against the listed names, and the first matching
                // name becomes ClickData.layer. Hits with no match are skipped without using up an
                // index.
                var layerName = layers.Where(c => LayerMask.NameToLayer(c) == layer).FirstOrDefault();

                if (layerName != null)
                {
                    clickData.Add(new ClickData() { index = index, itemObject = hit.transform.gameObject, layer = layerName });
                    index++;
                }
            }
            #endregion

            if (clickData.Count > 0)
            {
                OnGameObjectClicked(clickData, worldPosition);

                if (objectOverlap)
                    return;
            }
        }
        #endregion

        // Reached when nothing was hit, or when the overlap flag for the hit kind is false.
        OnScreenClicked(worldPosition);
    }
}
