using UnityEngine;

/// <summary>
/// Turns a boss part to face the player: each frame it closes rotSpeed of the angle left (per second),
/// plus a steady nonLerpDegPerSec, so that it never stalls short of the target.
/// </summary>
public class BossMinimove : MonoBehaviour {

  public float rotSpeed = 2f;

  public float nonLerpDegPerSec = 20f;

  [Tooltip("Angle of the part's facing at zero rotation; -90 is down the screen.")]
  public float facingAngle = -90f;

  private void Update()
  {
    if (PlayerController.Instance == null)
    {
      return;
    }

    float target = MGUtils.Get2DRotationToward(PlayerController.Instance.transform.position, transform.position) - facingAngle;
    float angle = transform.eulerAngles.z;

    angle += Mathf.DeltaAngle(angle, target) * Mathf.Clamp01(rotSpeed * Time.deltaTime);
    angle = Mathf.MoveTowardsAngle(angle, target, nonLerpDegPerSec * Time.deltaTime);

    Vector3 euler = transform.eulerAngles;
    euler.z = angle;
    transform.eulerAngles = euler;
  }
}
