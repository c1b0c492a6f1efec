/*
 * Hides the keypad container when a UI click reports it as the first element hit, by scaling it to
 * zero rather than deactivating it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class E1_R1_KeypadContainer : MonoBehaviour {

    void Start () {
        GlobalProperties.ClickDetector.UIElementClicked += ClickDetector_UIElementClicked;
    }

    void OnDestroy () {
        try {
            GlobalProperties.ClickDetector.UIElementClicked -= ClickDetector_UIElementClicked;
        } catch { }
    }

    private void ClickDetector_UIElementClicked (List<ClickData> clickData) {
        ClickData firstMatch = clickData.FirstOrDefault ();
        // Only the first entry of the click list counts; an empty list gives null and nothing
        // happens. Objects are matched by instance ID.
        if (firstMatch != null && firstMatch.itemObject.GetInstanceID () == gameObject.GetInstanceID ()) {
            transform.localScale = Vector3.zero;
        }
    }
}
