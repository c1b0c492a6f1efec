/*
 * Counts down from minutes:seconds once per second and keeps the remaining time as "MM:SS" text in
 * timerText. StartTimer resets the count and sets isStarted. The next FixedUpdate turns that
 * request into a coroutine that re-schedules itself every second. Each tick raises the
 * every-second, every-minute and periodic events, and at 00:00 the next tick raises Timeout.
 * StopTimer clears isWorking, and the coroutine ends after its current one-second wait.
 */
using System.Collections;
using UnityEngine;

public class ReverseTimer : MonoBehaviour
{

    [Header("Settings")]
    public string timerText;
    public bool isStarted;
    public bool isWorking;
    public int seconds;
    /// <summary>
    /// These defaults are overwritten from minutes and seconds in Start and StartTimer.
    /// </summary>
    internal int currentMinutes = 5;
    internal int currentSeconds = 12;

    /// <summary>
    /// minutesToTrigger and secordsToTrigger are periods, in ticks, for MinutesTriggered and
    /// SecondsTriggered. A value of 0 or less disables that unit's periodic event and its
    /// every-tick event as well.
    /// </summary>
    [Space]
    [Header("Trigger Time")]
    public int minutesToTrigger;
    public int secordsToTrigger;

    /// <summary>
    /// Counts ticks since the last periodic event. StartTimer does not reset it, so a restart
    /// carries over a partial count.
    /// </summary>
    private int secondsPassed;
    private int minutesPassed;

    [Header("Timer")]
    public int minutes = 5;

    private float deltaTime;
    internal bool timeout;

    public delegate void TimeoutHandler();
    public event TimeoutHandler Timeout;
    protected virtual void OnTimeout()
    {
        // Clearing isWorking here is what makes the tick coroutine stop after its wait, so Timeout
        // is raised once. With no subscriber, isWorking stays set.
        if (Timeout != null)
        {
            isWorking = false;
            Timeout();
        }
    }

    public delegate void StartedHandler();
    public event StartedHandler Started;
    protected virtual void OnStarted()
    {
        if (Started != null)
        {
            Started();
        }
    }

    public delegate void StoppedHandler();
    public event StoppedHandler Stopped;
    protected virtual void OnStopped()
    {
        if (Stopped != null)
        {
            isWorking = false;
            Stopped();
        }
    }

    public delegate void SecondsTriggeredHandler();
    public event SecondsTriggeredHandler SecondsTriggered;
    protected virtual void OnSecondsTriggered()
    {
        if (SecondsTriggered != null)
        {
            SecondsTriggered();
        }
    }

    public delegate void MinutesTriggeredHandler();
    public event MinutesTriggeredHandler MinutesTriggered;
    protected virtual void OnMinutesTriggered()
    {
        if (MinutesTriggered != null)
        {
            MinutesTriggered();
        }
    }

    public delegate void EverySecondTriggeredHandler();
    public event EverySecondTriggeredHandler EverySecondTriggered;
    protected virtual void OnEverySecondTriggered()
    {
        if (isWorking && EverySecondTriggered != null)
        {
            EverySecondTriggered();
        }
    }

    public delegate void EveryMinuteTriggeredHandler();
    public event EveryMinuteTriggeredHandler EveryMinuteTriggered;
    protected virtual void OnEveryMinuteTriggered()
    {
        if (isWorking && EveryMinuteTriggered != null)
        {
            EveryMinuteTriggered();
        }
    }

    void Start()
    {
        currentMinutes = minutes;
        currentSeconds = seconds;
        // Pads each part to two digits, so minutes 5 and seconds 7 give "05:07". Minutes of 100 or
        // more print three digits.
        timerText = string.Format("{0}:{1}",
            currentMinutes < 10 ? "0" + currentMinutes.ToString() : currentMinutes.ToString(),
            currentSeconds < 10 ? "0" + currentSeconds.ToString() : currentSeconds.ToString());
    }
    public void StartTimer()
    {
        currentMinutes = minutes;
        currentSeconds = seconds;
        timerText = string.Format("{0}:{1}",
            currentMinutes < 10 ? "0" + currentMinutes.ToString() : currentMinutes.ToString(),
            currentSeconds < 10 ? "0" + currentSeconds.ToString() : currentSeconds.ToString());
        // isStarted is a one-shot request that FixedUpdate consumes. It also resets timeout, so
        // the timer can be restarted after it has run out.
        isStarted = true;
        isWorking = true;
        timeout = false;
        OnStarted();
    }
    public void StopTimer()
    {
        isWorking = false;
        OnStopped();
    }

    /// <summary>
    /// FixedUpdate only launches the coroutine chain. The ticks themselves are paced by
    /// WaitForSeconds, not by physics steps.
    /// </summary>
    void FixedUpdate()
    {
        if (!isWorking)
            return;

        if (timeout)
            return;

        if (isStarted)
        {
            StopAllCoroutines();
            StartCoroutine(GenerateTimerText());
            // Clearing the flag stops a second chain from starting on the next fixed step.
            isStarted = false;
        }
    }

    /// <summary>
    /// Runs one tick, then waits one second and starts itself again. Worked from 01:00: the first
    /// tick runs at once and borrows to 00:59 without counting a second. Tick 60 reaches 00:00, and
    /// tick 61 sets timeout. Borrow ticks count toward minute events only.
    /// </summary>
    IEnumerator GenerateTimerText()
    {
        if (currentSeconds > 0)
        {
            currentSeconds--;

            // Seconds

            if (secordsToTrigger > 0)
            {
                secondsPassed++;
                OnEverySecondTriggered();
                // With secordsToTrigger = 10, SecondsTriggered fires on every tenth seconds
                // decrement, and the counter then starts again from 0.
                if (secondsPassed == secordsToTrigger)
                {
                    OnSecondsTriggered();
                    secondsPassed = 0;
                }
            }
        }
        else if (currentSeconds == 0)
        {
            if (currentMinutes > 0)
            {
                currentMinutes--;
                currentSeconds = 59;

                // Minutes
                if (minutesToTrigger > 0)
                {
                    minutesPassed++;
                    OnEveryMinuteTriggered();
                    if (minutesPassed == minutesToTrigger)
                    {
                        OnMinutesTriggered();
                        minutesPassed = 0;
                    }
                }
            }
            else
            {
                timeout = true;
                OnTimeout();
            }
        }
        string min = currentMinutes < 10 ? "0" + currentMinutes.ToString() : currentMinutes.ToString();
        string sec = currentSeconds < 10 ? "0" + currentSeconds.ToString() : currentSeconds.ToString();
        timerText = string.Format("{0}:{1}", min, sec);

        // WaitForSeconds uses scaled time, so a Time.timeScale of 0 pauses the countdown.
        yield return new WaitForSeconds(1.0f);

        if (!isWorking)
            yield break;

        StartCoroutine(GenerateTimerText());
    }
}
