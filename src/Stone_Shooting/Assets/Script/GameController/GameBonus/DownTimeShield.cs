using UnityEngine;
using UnityEngine.UI;

// The countdown on the ship's shield booster while it is on: the whole seconds left of timeShield (the shield's time,
// longer with the shield card).
public class DownTimeShield : MonoBehaviour
{
    public float timeShield = 10f;
    public Text txtTime;
    float timeUsed;

    void OnEnable()
    {
        timeUsed = 0;
        ShowTime();
    }

    void Update()
    {
        timeUsed += Time.deltaTime;
        ShowTime();
    }

    void ShowTime()
    {
        txtTime.text = Mathf.CeilToInt(Mathf.Max(0f, timeShield - timeUsed)).ToString();
    }
}
