using UnityEngine;

public class MGSpaceshipAnimEvent : MonoBehaviour
{
    public Animator[] sides;

    public void PlaySideAnim(string state)
    {
        Animator[] array = sides;
        foreach (Animator animator in array)
        {
            animator.Play(state, 0, 0f);
        }
    }
}
