using System.Collections;
using UnityEngine;

/// <summary>
/// A volley passing along a group of guns: when the boss animation switches the group on, it plays stateName
/// on each animator of the group in turn, shotDelay x shotDelayMult seconds apart.
/// </summary>
public class MGAnimGroup : MonoBehaviour {

  public Animator[] anims = new Animator[0];

  public string stateName;

  public float shotDelay = 0.2f;

  [HideInInspector]
  public float shotDelayMult = 1f;

  private void OnEnable()
  {
    StartCoroutine(PlayGroup());
  }

  private IEnumerator PlayGroup()
  {
    foreach (Animator animator in anims)
    {
      if (animator != null && animator.isActiveAndEnabled)
      {
        animator.Play(stateName, -1, 0f);
      }

      yield return new WaitForSeconds(shotDelay * shotDelayMult);
    }
  }
}
