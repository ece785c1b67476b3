/*
 * Serves as a base type for tweens that share a duration and can be played or stopped. Its own
 * methods do nothing.
 */
using UnityEngine;

public class MGTweener : MonoBehaviour
{
    public float duration = 1f;

    public virtual void PlayForward(bool reset = true)
    {
    }

    public virtual void Stop()
    {
    }
}
