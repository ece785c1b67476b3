using UnityEngine;

/// <summary>
/// Moves a boss about its start position: it glides to a random spot of the area, rests, and goes again.
/// A move takes moveDuration x moveDurMult seconds (the boss controller lowers the multiplier to hurry it).
/// </summary>
public class BossMove : MonoBehaviour {

  public float moveDuration = 2f;

  [HideInInspector]
  public float moveDurMult = 1f;

  public float restDuration = 1f;

  [Tooltip("Area of the moves, as offsets from the start position.")]
  public Vector2 areaMin = new Vector2(-1.5f, -0.5f);

  public Vector2 areaMax = new Vector2(1.5f, 0.5f);

  private Vector3 origin;

  private Vector3 moveFrom;

  private Vector3 moveTo;

  private float moveTime;

  private float restTime;

  private void Awake()
  {
    origin = transform.localPosition;
  }

  private void OnEnable()
  {
    restTime = restDuration;
  }

  private void Update()
  {
    if (restTime > 0f)
    {
      restTime -= Time.deltaTime;
      if (restTime <= 0f)
      {
        moveFrom = transform.localPosition;
        moveTo = origin + new Vector3(Random.Range(areaMin.x, areaMax.x), Random.Range(areaMin.y, areaMax.y), 0f);
        moveTime = 0f;
      }
      return;
    }

    moveTime += Time.deltaTime;
    float duration = moveDuration * moveDurMult;
    float t = duration > 0f ? Mathf.Clamp01(moveTime / duration) : 1f;
    // ease in and out
    transform.localPosition = Vector3.Lerp(moveFrom, moveTo, t * t * (3f - 2f * t));

    if (t >= 1f)
    {
      restTime = restDuration > 0f ? restDuration : Time.deltaTime;
    }
  }
}
