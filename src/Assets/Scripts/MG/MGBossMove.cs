using UnityEngine;

/// <summary>
/// Makes the boss jump sideways: once a second it rolls against the current phase's jump rate
/// (MGBossController.jumpRate) and, on a hit, hops to a random spot over jumpDuration seconds.
/// The mini move rests during a jump.
/// </summary>
public class MGBossMove : MonoBehaviour {

  [System.NonSerialized]
  public MGBossController owner;

  public BossMinimove miniMove;

  public float jumpDuration = 1f;

  public float jumpHeight = 1f;

  [Tooltip("A jump lands at most this far left or right of where the boss started.")]
  public float jumpRangeX = 2f;

  private Vector3 origin;

  private Vector3 jumpFrom;

  private Vector3 jumpTo;

  private float jumpTime = -1f;

  private float nextRoll = 1f;

  private bool restoreMiniMove;

  private void Start()
  {
    origin = transform.localPosition;
  }

  private void OnDisable()
  {
    if (jumpTime >= 0f)
    {
      EndJump();
    }
  }

  private void Update()
  {
    if (owner == null)
    {
      return;
    }

    if (jumpTime >= 0f)
    {
      // The boss stopped jumping (its jumpers are dead): land where it is.
      if (!owner.isJumping)
      {
        EndJump();
        return;
      }

      jumpTime += Time.deltaTime;
      float t = jumpDuration > 0f ? Mathf.Clamp01(jumpTime / jumpDuration) : 1f;
      Vector3 pos = Vector3.Lerp(jumpFrom, jumpTo, t);
      pos.y += jumpHeight * 4f * t * (1f - t);
      transform.localPosition = pos;

      if (t >= 1f)
      {
        EndJump();
      }
      return;
    }

    nextRoll -= Time.deltaTime;
    if (nextRoll > 0f)
    {
      return;
    }

    nextRoll = 1f;
    int phase = owner.currentPhase;
    if (phase < owner.jumpRate.Length && Random.value < owner.jumpRate[phase])
    {
      Jump();
    }
  }

  private void Jump()
  {
    jumpFrom = transform.localPosition;
    jumpTo = new Vector3(origin.x + Random.Range(-jumpRangeX, jumpRangeX), jumpFrom.y, jumpFrom.z);
    jumpTime = 0f;
    owner.isJumping = true;

    restoreMiniMove = miniMove != null && miniMove.enabled;
    if (restoreMiniMove)
    {
      miniMove.enabled = false;
    }
  }

  private void EndJump()
  {
    jumpTime = -1f;
    if (owner != null)
    {
      owner.isJumping = false;
    }

    if (restoreMiniMove && miniMove != null)
    {
      miniMove.enabled = true;
    }
    restoreMiniMove = false;
  }
}
