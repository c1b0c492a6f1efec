/*
 * Copies the shared reverse timer's text into this object's Text every frame and plays soundName
 * whenever the timer raises SecondsTriggered. The handler is removed on destroy, and any exception
 * from that is swallowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class E1_R5_Timer : MonoBehaviour
{
    public string soundName;
    bool startedOnce;

    void Start()
    {
        GlobalProperties.ReverseTimer.SecondsTriggered += ReverseTimer_SecondsTriggered;
    }

    private void OnDestroy()
    {
        try
        {
            GlobalProperties.ReverseTimer.SecondsTriggered -= ReverseTimer_SecondsTriggered;
        }
        catch
        {

        }
    }

    private void ReverseTimer_SecondsTriggered()
    {
        GlobalProperties.AudioManager.Play(soundName);

        startedOnce = true;
    }

    void Update()
    {
        GetComponent<Text>().text = GlobalProperties.ReverseTimer.timerText;
    }
}
