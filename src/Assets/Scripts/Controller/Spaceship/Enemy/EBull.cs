using UnityEngine;

// An enemy's bullet (tag "Ebull", a trigger collider, a kinematic Rigidbody2D). One an Enemy fires from the "Pools"
// pool falls at the speed its shooter gives it and goes back to the pool when it leaves the screen or meets the
// player's ship, whose Player decides in its own trigger message whether the ship dies or its shield holds. With no
// speed it only marks a bullet that something else moves.
public class EBull : MonoBehaviour
{
    public const float LIMIT_Y = 10f;

    public float speed;

    private Transform mTransform;

    void Awake()
    {
        mTransform = transform;
    }

    void Update()
    {
        if (speed <= 0)
        {
            return;
        }
        mTransform.position += Vector3.down * (speed * Time.deltaTime);
        if (mTransform.position.y < -LIMIT_Y)
        {
            PoolUtils.Despawn(mTransform);
        }
    }

    void OnTriggerEnter2D(Collider2D c)
    {
        if (speed > 0 && c.CompareTag("Player"))
        {
            PoolUtils.Despawn(mTransform);
        }
    }
}
