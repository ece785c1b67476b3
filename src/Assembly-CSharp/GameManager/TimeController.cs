using UnityEngine;

// The time played in the level: timebonus is the whole seconds that have passed while the game was on (not in pause,
// nor once it has ended). The end dialogs show it, the tournament sends it, and Boss World ends at 600 s.
public class TimeController : Singleton<TimeController>
{
    public int timebonus;

    private float time;

    void Update()
    {
        if (GameManager.state == GameManager.State.Playing)
        {
            time += Time.deltaTime;
            // The float keeps the fractions between frames; the cast truncates, so 59.9 s reads
            // 59.
            timebonus = (int)time;
        }
    }
}
