/*
 * Grows the liquid's Y scale from minimumSize toward maximumSize over the full countdown of the
 * shared reverse timer. Start sets the starting height from the time that has already elapsed.
 * Each timer tick then adds one unit.
 */
using UnityEngine;

public class E1_R5_AcidTube : MonoBehaviour
{

    public E1_R5_FuseBoxPuzzle puzzle;

    public GameObject liquid;
    public float maximumSize = 1f;
    public float minimumSize;

    ReverseTimer timer;

    float unit = 0;
    float acidHeight = 0;

    void Start()
    {
        timer = GlobalProperties.ReverseTimer;
        var sizeRange = maximumSize - minimumSize;

        int minutes = GlobalProperties.ReverseTimer.minutes;
        int seconds = GlobalProperties.ReverseTimer.seconds;
        int currentMinutes = GlobalProperties.ReverseTimer.currentMinutes;
        int currentSeconds = GlobalProperties.ReverseTimer.currentSeconds;
        var totalSecond = seconds + (minutes *60);
        currentSeconds = currentSeconds + (currentMinutes * 60);

        // For example, with max 1, min 0 and 5:00 total, totalSecond is 300 and unit is about
        // 0.00333. If 4:00 remains, the height is 0 + 60 × 0.00333 = 0.2.
        unit = sizeRange / totalSecond;
        acidHeight = minimumSize + (totalSecond - currentSeconds) * unit;

        var liquidScale = liquid.transform.localScale;
        liquidScale.y = acidHeight;
        liquid.transform.localScale = liquidScale;

        timer.EverySecondTriggered += Timer_EverySecondTriggered;

    }

    private void Timer_EverySecondTriggered()
    {
        var liquidScale = liquid.transform.localScale;
		// Nothing here caps the value at maximumSize; the scale keeps growing for as long as ticks
		// arrive.
		liquidScale.y += unit;
        liquid.transform.localScale = liquidScale;
    }

    private void OnDestroy()
    {
        try
        {
            timer.EverySecondTriggered -= Timer_EverySecondTriggered;
        }
        catch
        {

        }
    }

    void Update()
    {

    }
}
