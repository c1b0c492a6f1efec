/*
 * Component with an empty LateUpdate; it keeps no state and changes nothing.
 */
using UnityEngine;

public class PPEController: MonoBehaviour {
    void LateUpdate() {
    }
}
