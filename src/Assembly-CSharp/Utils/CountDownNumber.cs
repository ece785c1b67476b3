/*
 * Counts down whole numbers on real time. StartCount stores the interval, the start value and the
 * callback. Each Update that finds at least tick seconds passed since the last tick calls the
 * callback with the current number, lowers it, and stops once the callback has received 0. Pause,
 * Resume and Stop only toggle the running flag.
 */
using UnityEngine;

public class CountDownNumber : MonoBehaviour
{
    float tick;
    private float lastTimeTick = 0;
    private bool isStarted = false;
    int seconds;
    public CountDownEvent callbackEvent;

    public static CountDownNumber CreateClockInstance(bool dontDestroy)
    {
        GameObject go = new GameObject("[CountDownNumber]");
        if (dontDestroy)
            DontDestroyOnLoad(go);
        return go.AddComponent<CountDownNumber>();
    }

    public void StartCount(float tick, int seconds,CountDownEvent callback)
    {
        this.tick = tick;
        this.callbackEvent = callback;     
        this.seconds = seconds;
        this.isStarted = true;
    }

    void Update()
    {
        if(!isStarted)
        {
            return;
        }
        // Time.realtimeSinceStartup ignores Time.timeScale. Example: StartCount(1, 3, cb) calls cb
        // with 3, 2, 1 and 0, one second apart.
        if (isStarted && Time.realtimeSinceStartup - lastTimeTick >= tick)
        {
            lastTimeTick = Time.realtimeSinceStartup;
            if (callbackEvent != null) 
            {
                callbackEvent.Invoke(seconds);
            }
            seconds--;
            if (seconds <= -1) 
            {
                this.isStarted = false;
            }
        }
    }

    public void PauseCount()
    {
        this.isStarted = false;
    }

    public void ResumeCount()
    {
         this.isStarted = true;
    }

    public bool IsCounting
    {
        get{return isStarted;}
    }

    public void StopCount()
    {
        this.isStarted = false;
    }
}
