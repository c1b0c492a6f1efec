/*
 * Hides this keypad container when a UI click lands on it. It subscribes to
 * ClickDetector.UIElementClicked in Start and unsubscribes in OnDestroy. Only the first entry of
 * each click list is checked, by comparing instance IDs with this GameObject.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class E1_R7_KeypadContainer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

        GlobalProperties.ClickDetector.UIElementClicked += ClickDetector_UIElementClicked;
    }

    private void OnDestroy()
    {
        try
        {
            GlobalProperties.ClickDetector.UIElementClicked -= ClickDetector_UIElementClicked;
        }
        catch { }
    }

    private void ClickDetector_UIElementClicked(List<ClickData> clickData)
    {
        // An empty list gives null, so nothing happens. A click on another object is ignored even
        // if this object appears later in the list.
        ClickData cd = clickData.FirstOrDefault();
        
        if(cd != null && cd.itemObject.GetInstanceID() == this.gameObject.GetInstanceID())
        {
            this.transform.localScale = Vector3.zero;
        }
    }
}
