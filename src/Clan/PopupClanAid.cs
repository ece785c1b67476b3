using System;
using UnityEngine;
using UnityEngine.UI;

// The clan aid popup: how long until the player may ask their clan for aid again, and until they may answer a clan mate's request again.
public class PopupClanAid : SingletonPopup<PopupClanAid>
{
    public Text txtAskTime;
    public Text txtAcceptTime;

    /// <summary>
    /// Ends in Time.unscaledTime seconds, so the countdown keeps running while Time.timeScale is 0.
    /// </summary>
    private float askEnd;
    private float acceptEnd;

    // After the player asked: the wait before the next ask.
    public void ShowAsk(long delayAsk)
    {
        // Only the ask time is reset; the accept end stays as it was, or 0 and shown as 00:00:00.
        askEnd = Time.unscaledTime + delayAsk;
        UpdateTimes();
        Show();
    }

    public void Show(long delayAsk, long delayAccept)
    {
        askEnd = Time.unscaledTime + delayAsk;
        acceptEnd = Time.unscaledTime + delayAccept;
        UpdateTimes();
        Show();
    }

    private void Update()
    {
        UpdateTimes();
    }

    private void UpdateTimes()
    {
        txtAskTime.text = TimeLeft(askEnd);
        txtAcceptTime.text = TimeLeft(acceptEnd);
    }

    private static string TimeLeft(float end)
    {
        // CeilToInt shows 0.2 s left as 00:00:01; Max stops a past end from going negative.
        TimeSpan left = TimeSpan.FromSeconds(Mathf.Max(0, Mathf.CeilToInt(end - Time.unscaledTime)));
        // Hours come from TotalHours, so 3725 s reads 01:02:05 and 90000 s reads 25:00:00.
        return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }
}
