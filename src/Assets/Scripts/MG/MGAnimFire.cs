using System.Collections;
using UnityEngine;

/// <summary>
/// Fires its shots when the boss animation switches it on, after delay x shotDelayMult seconds
/// (the boss controller lowers the multiplier as the fight speeds up).
/// </summary>
public class MGAnimFire : MonoBehaviour {

  public UbhBaseShot[] shots = new UbhBaseShot[0];

  public float delay;

  [HideInInspector]
  public float shotDelayMult = 1f;

  private void OnEnable()
  {
    StartCoroutine(Fire());
  }

  private IEnumerator Fire()
  {
    if (delay > 0f)
    {
      yield return new WaitForSeconds(delay * shotDelayMult);
    }

    foreach (UbhBaseShot shot in shots)
    {
      if (shot != null && shot.isActiveAndEnabled)
      {
        shot.Shot();
      }
    }
  }
}
