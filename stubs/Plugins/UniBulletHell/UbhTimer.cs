// Replacement for the UniBulletHell asset (v1.x names); not served by any registry: called members only.
// UniBulletHell's clock: bullets move and shot delays run by it, and stand still while it is paused.
using UnityEngine;

public class UbhTimer : MonoBehaviour
{
    static UbhTimer instance;

    bool pausing;

    // The scene's timer, made on first use.
    public static UbhTimer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UbhTimer>();
                if (instance == null) instance = new GameObject(nameof(UbhTimer)).AddComponent<UbhTimer>();
            }
            return instance;
        }
    }

    internal float DeltaTime => pausing ? 0f : Time.deltaTime;

    public void Pause()
    {
        pausing = true;
    }

    public void Resume()
    {
        pausing = false;
    }
}
