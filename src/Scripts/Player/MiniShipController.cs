using UnityEngine;

// A drone (mini ship idMini, 1..8) flying beside the player's ship, left of it in place 1 and right of it otherwise:
// while the level is being played it fires its bullets from the "Pools" pool, or holds out its beam (drone 8), and
// leaves after timeLife seconds. Its power upgrades add a tenth to its damage each, then the damage card.
public class MiniShipController : MonoBehaviour
{
    public int idMini = 1;
    public int posOrder;
    public float timeLife;
    public float distance = 0.9f;
    public float offsetY = -0.3f;
    public string bulletName = "RocketMiniShip";
    public float dmg = 8f;
    public float speedBullet = 12f;
    public float delayFire = 0.4f;
    public BulletDrone8 beam;

    private Transform mTransform;
    private float damage;
    private float timeFire;

    void Awake()
    {
        mTransform = transform;
    }

    void OnEnable()
    {
        damage = dmg * (1f + 0.1f * DecodeData.Get(GAMESTATE.POWER_MINI_SHIP + idMini, 0));
        BulletController.CalculateCardDamage(ref damage);
        if (beam != null)
        {
            beam.damage = damage;
        }
        timeFire = 0;
    }

    void Update()
    {
        mTransform.position = Player.Instance.transform.position + new Vector3(posOrder == 1 ? -distance : distance, offsetY, 0);
        if (GameManager.state != GameManager.State.Playing || GameManager.Instance.countMove != 2)
        {
            return;
        }
        timeLife -= Time.deltaTime;
        if (timeLife <= 0)
        {
            gameObject.SetActive(false);
            return;
        }
        if (string.IsNullOrEmpty(bulletName))
        {
            return;
        }
        timeFire -= Time.deltaTime;
        if (timeFire > 0)
        {
            return;
        }
        timeFire = delayFire;
        BulletController bullet = PoolUtils.Spawn<BulletController>(bulletName, mTransform.position, Quaternion.identity);
        bullet.Fire(damage, Vector3.up, speedBullet);
    }
}
