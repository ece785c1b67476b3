/*
 * Rotates the object toward a target Euler rotation with DOTween. It can pick the start and end
 * from a pool of random pairs. The duration can be scaled by an animator's speed. Play can
 * randomize the pair, kills any running tween, snaps to the start if asked, and then starts the
 * new tween.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MGTweenRotation : MonoBehaviour
{
    public bool autoRandomize = true;

    /// <summary>
    /// When this is on, each chosen pair is removed from the pool, so every pair is used once
    /// before the pool refills.
    /// </summary>
    public bool procRandom = true;

    public List<MGRotationPair> randomPairs;

    public Vector3 from;

    public Vector3 to;

    public float duration = 1f;

    private float curDuration;

    public RotateMode rotateMode;

    public bool playOnEnable = true;

    public bool fromStart = true;

    public Animator relativeAnimSpeed;

    private Tween twn;

    private List<MGRotationPair> currentPairs;

    private void OnEnable()
    {
        if (playOnEnable)
        {
            Play();
        }
    }

    public void Randomize()
    {
        if (randomPairs != null)
        {
            // The pool is refilled from the configured pairs when it is empty or not yet made.
            if (currentPairs == null || currentPairs.Count == 0)
            {
                currentPairs = new List<MGRotationPair>(randomPairs);
            }

            if (currentPairs != null && currentPairs.Count > 0)
            {
                MGRotationPair randomElement = currentPairs.GetRandomElement();
                from = randomElement.from;
                to = randomElement.to;
                if (procRandom)
                {
                    currentPairs.Remove(randomElement);
                }
            }
        }

        // When automatic randomizing is off, Play won't call this method. So calling it by hand
        // also stops the current tween and snaps to the new start.
        if (!autoRandomize)
        {
            if (twn != null && twn.IsActive())
            {
                twn.Kill();
            }

            if (fromStart)
            {
                base.transform.localRotation = Quaternion.Euler(from);
            }
        }
    }

    public void Play()
    {
        if (relativeAnimSpeed != null)
        {
            if (relativeAnimSpeed.speed == 0f)
            {
                // At a speed of zero, nothing plays and the current tween is left as it is.
                Debug.LogError("ERROR: Relative anim speed is zero, cannot divide.");
                return;
            }

            // Divides by the animator's speed to stay in step. For example, a duration of 1 at a
            // speed of 2 gives 0.5 s.
            curDuration = duration / relativeAnimSpeed.speed;
        }
        else
        {
            curDuration = duration;
        }

        if (autoRandomize)
        {
            Randomize();
        }

        if (twn != null && twn.IsActive())
        {
            twn.Kill();
        }

        if (fromStart)
        {
            base.transform.localRotation = Quaternion.Euler(from);
        }

        twn = base.transform.DOLocalRotate(to, curDuration, rotateMode);
    }
}
