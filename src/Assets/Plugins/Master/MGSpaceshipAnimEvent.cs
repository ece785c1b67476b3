/*
 * Plays one animation state, from its start, on every side animator at once.
 */
using UnityEngine;

public class MGSpaceshipAnimEvent : MonoBehaviour
{
    public Animator[] sides;

    public void PlaySideAnim(string state)
    {
        foreach (Animator animator in sides)
        {
            animator.Play(state, 0, 0f);
        }
    }
}
