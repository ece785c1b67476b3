using System;
using UnityEngine;

// Counts down to a moment of the game's clock (AsynDateTime), calling back each second with the time left and once when it is up.
public class CountDownClock : MonoBehaviour
{
    private DateTime endTime;
    private TimeTickEvent onTimeTick;
    private TimeOutEvent onTimeOut;
    private bool isCounting;
    private int lastSecondsLeft;

    /// <summary>
    /// A new clock on its own object, kept across scene loads when dontDestroyOnLoad is true
    /// </summary>
    public static CountDownClock CreateClockInstance(bool dontDestroyOnLoad)
    {
        var clockObject = new GameObject("CountDownClock");
        if (dontDestroyOnLoad)
        {
            DontDestroyOnLoad(clockObject);
        }
        return clockObject.AddComponent<CountDownClock>();
    }

    public void StartCountdown(int hours, int minutes, int seconds, TimeTickEvent onTimeTick, TimeOutEvent onTimeOut)
    {
        StartCountDown(AsynDateTime.Now.Add(new TimeSpan(hours, minutes, seconds)), onTimeTick, onTimeOut);
    }

    public void StartCountDown(DateTime endTime, TimeTickEvent onTimeTick, TimeOutEvent onTimeOut)
    {
        this.endTime = endTime;
        this.onTimeTick = onTimeTick;
        this.onTimeOut = onTimeOut;
        this.lastSecondsLeft = -1;
        this.isCounting = true;
    }

    void Update()
    {
        if (!isCounting)
        {
            return;
        }
        var secondsLeft = (int)Math.Ceiling((endTime - AsynDateTime.Now).TotalSeconds);
        if (secondsLeft <= 0)
        {
            isCounting = false;
            if (onTimeOut != null)
            {
                onTimeOut();
            }
            return;
        }
        if (secondsLeft != lastSecondsLeft)
        {
            lastSecondsLeft = secondsLeft;
            if (onTimeTick != null)
            {
                onTimeTick(string.Format("{0:00}:{1:00}:{2:00}", secondsLeft / 3600, secondsLeft / 60 % 60, secondsLeft % 60));
            }
        }
    }
}
