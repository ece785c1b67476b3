using UnityEngine;

// A bullet of the player's ship or drones, from the "Pools" pool (tag "bull", a trigger collider, a kinematic
// Rigidbody2D): fired by a gun, it flies each frame until it leaves the screen. The Enemy it meets takes its damage
// in its own trigger message and ends it with Destroy, unless it goes through: InvisibleBullet (losing some damage
// at each enemy), mini ship 7's bullets, type 31 and the skill of ship 10.
public class BulletController : MonoBehaviour
{
    public const float LIMIT_X = 10f;
    public const float LIMIT_Y = 10f;
    public const float TIME_IMPACT = 0.5f;
    public const float TIME_EXPLOSION = 1.5f;

    public int typeBullet;
    public float speed;
    public float dmg;
    public float dmgPerEnemy;
    public float dmgPercentagePerBoss;
    public float dmgPercentagePerEnemy;
    public bool isSkill10;
    public bool InvisibleBullet;
    // The part (percent) of its damage a bullet of mini ship 7 loses at each enemy it goes through.
    public int reduceDmgMini7 = 20;
    // A bullet that goes through is spent once its damage falls under this part (percent) of what it was fired with.
    public float minDmgPercent = 10f;

    private Transform mTransform;
    private Vector3 direction = Vector3.up;
    private float dmgFire;
    private bool isFired;

    void Awake()
    {
        mTransform = transform;
    }

    // Sent off by a gun: its damage, its way and its speed.
    public void Fire(float dmg, Vector3 direction, float speed)
    {
        this.dmg = dmg;
        dmgFire = dmg;
        this.direction = direction.normalized;
        this.speed = speed;
        isFired = true;
    }

    // Only a fired bullet flies; one a skill holds stays with it.
    void Update()
    {
        if (!isFired)
        {
            return;
        }
        mTransform.position += direction * (speed * Time.deltaTime);
        Vector3 pos = mTransform.position;
        if (pos.x < -LIMIT_X || pos.x > LIMIT_X || pos.y < -LIMIT_Y || pos.y > LIMIT_Y)
        {
            Destroy();
        }
    }

    public int GetTypeBullet()
    {
        return typeBullet;
    }

    // Back to the pool it was fired from; a bullet the ship holds (a skill) is only hidden.
    public void Destroy()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (isFired)
        {
            isFired = false;
            PoolUtils.Despawn(mTransform);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void DecreaseDamageAfterHitEnemy(int percent)
    {
        dmg -= dmg * percent / 100f;
        dmgPerEnemy -= dmgPerEnemy * percent / 100f;
        if (dmg < dmgFire * minDmgPercent / 100f)
        {
            Destroy();
        }
    }

    public void ReduceDmgMini7()
    {
        DecreaseDamageAfterHitEnemy(reduceDmgMini7);
    }

    // A hit or death effect from the "Pools" pool, put back once it has played.
    public static void SpawnImpact(string name, Vector3 position, Quaternion rotation, ImpactType type)
    {
        Transform impact = PoolUtils.Spawn(name, position, rotation);
        PoolUtils.Despawn(impact, type == ImpactType.DeadExplosion ? TIME_EXPLOSION : TIME_IMPACT);
    }

    // The damage card adds its part to the damage.
    public static void CalculateCardDamage(ref float dmg)
    {
        dmg += dmg * PlayerController.GetCardPercent(GAMESTATE.CARD_DAMAGE);
    }
}
