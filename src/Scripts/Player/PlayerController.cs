using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

// The guns of the player's ship, on the Player's object. Each ship (typeBull 0..9) fires its bullets from the "Pools"
// pool, more streams of them as the gun level (levelBull) rises, or burns what is above it with its laser (ships 5
// and 10); super power fires as the top level for a while. Also the frozen guns, the shields of ships 8 and 9, and the
// ship's part in the start (it takes control) and the end (it flies away) of a level, read from GameManager.countMove.
// And the player's finger: while it is down the ship follows it at full speed; lifted, the game slows and the bomb and
// shield show.
public class PlayerController : MonoBehaviour
{
    public const int LEVEL_SUPER = 13;
    public const int MAX_LEVEL = 9;
    public const int TYPE_LASER = 4;
    public const int TYPE_SHIELD = 7;
    public const int TYPE_FIRE = 8;
    public const int TYPE_LASER10 = 9;

    private static PlayerController mInstance;

    public static PlayerController Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<PlayerController>(true);
            }
            return mInstance;
        }
    }

    [Header("Gun")]
    public int typeBull;
    public int levelBull;
    public int levelBulletSave;
    // The bullet each ship fires, by its prefab's name in the "Pools" pool; the lasers (ships 5 and 10) fire none.
    public string[] bulletNames = { "BullPlayer", "BullPlayer", "BullPlayer", "BullPlayer", "", "BullPlayerNew2", "Rocket", "BullPlayer", "fireball", "" };
    // The damage of one bullet, or of one laser burn, of each ship before the damage card.
    public float[] dmgBullet = { 10, 12, 14, 16, 6, 20, 22, 24, 26, 8 };
    // The angle between two streams of each ship; 0 fires them side by side.
    public float[] angleBullet = { 0, 6, 0, 6, 0, 0, 4, 0, 6, 0 };
    public float speedBullet = 15f;
    public float spaceBullet = 0.2f;
    public float delayFire = 0.15f;
    public Vector3 offsetFire = new Vector3(0, 0.5f, 0);
    public ParticleSystem psFireMuzzle;
    public MGShipSkin currentMGShipSkin;

    [Header("Laser")]
    public float delayLaser = 0.1f;
    public float laserLength = 20f;
    public float laser10Space = 0.4f;

    [Header("Super")]
    public bool super;
    public float timesuper;
    public float timeSuperMax = 8f;

    [Header("Frozen")]
    public bool isFrozen;
    public GameObject fxBeFrozen;
    public float timeFrozen = 3f;
    private float timeFrozenLeft;

    [Header("Shield")]
    public bool isFireSheildStart;
    public GameObject fxFireSheild;
    public float timePrepareSheild = 8f;
    public float timeFireSheild = 3f;
    private bool isFireSheild;
    private float timeSheild;

    [Header("PvP")]
    public bool isRandomShipEnable;

    [Header("Control")]
    public float speedTouch = 20f;
    public float offsetBottom = 1f;
    public float borderScreen = 0.3f;
    private bool isTouch;
    private Vector3 lastFinger;

    [Header("End")]
    public float flyAwayHeight = 15f;
    public float timeFlyAway = 1f;
    private bool isFlyAway;

    private Transform mTransform;
    private Player player;
    private float timeFire;
    private float timeLaser;

    void Awake()
    {
        mInstance = this;
        mTransform = transform;
        player = GetComponent<Player>();
    }

    void Update()
    {
        GameManager gm = GameManager.Instance;
        if (gm.countMove == 0 && GameManager.state == GameManager.State.Playing)
        {
            gm.countMove = 2;
        }
        if (gm.countMove == 3)
        {
            FlyAway();
            return;
        }
        UpdateSuper();
        UpdateFrozen();
        if (GameManager.state != GameManager.State.Playing || gm.countMove != 2)
        {
            return;
        }
        UpdateControl();
        UpdateSheild();
        if (isFrozen)
        {
            return;
        }
        if (typeBull == TYPE_LASER || typeBull == TYPE_LASER10)
        {
            UpdateLaser();
        }
        else
        {
            UpdateFire();
        }
    }

    // The highest gun level of a ship: 10 levels, more with its limit upgrades; all of them in a full-skill PvP match.
    public static int GetMaxLevel(int typeBull)
    {
        if (ItemManager.isPvpFullSkill)
        {
            return LEVEL_SUPER;
        }
        return MAX_LEVEL + DecodeData.Get(GAMESTATE.LIMIT_POWER + (typeBull + 1), 0);
    }

    // Takes that ship with the gun level its power upgrades give it to start with.
    public void UpdateLevelBull(int type)
    {
        typeBull = type;
        levelBull = Mathf.Clamp(DecodeData.Get(GAMESTATE.POWER_UP_SHIP + (type + 1), 0), 0, GetMaxLevel(typeBull));
        levelBulletSave = levelBull;
    }

    public void LevelBullUp(int level)
    {
        levelBull = Mathf.Min(levelBull + level, GetMaxLevel(typeBull));
        levelBulletSave = levelBull;
        UpdateLaserLevel();
    }

    public void DownBull(int level)
    {
        levelBull = Mathf.Max(level, 0);
        levelBulletSave = levelBull;
    }

    // After a revive: the gun back at its saved level, no super power, frozen or shield left over.
    public void SetDefaut()
    {
        if (super)
        {
            EndSuper();
        }
        levelBull = levelBulletSave;
        BreakFrozen();
        EndFireSheild();
        timeFire = 0;
        timeLaser = 0;
    }

    public void StartCooldownFrozen()
    {
        timeFrozenLeft = timeFrozen;
    }

    public void BreakFrozen()
    {
        isFrozen = false;
        timeFrozenLeft = 0;
        if (fxBeFrozen != null)
        {
            fxBeFrozen.SetActive(false);
        }
    }

    public void ApplyDebuff(PlayerDebuff debuff, float duration)
    {
        switch (debuff)
        {
            case PlayerDebuff.Frozen:
                isFrozen = true;
                if (fxBeFrozen != null)
                {
                    fxBeFrozen.SetActive(true);
                }
                timeFrozenLeft = Mathf.Max(timeFrozenLeft, duration);
                break;
        }
    }

    public void CancelPrepareSheild()
    {
        isFireSheildStart = false;
        isFireSheild = false;
        timeSheild = 0;
        if (fxFireSheild != null)
        {
            fxFireSheild.SetActive(false);
        }
    }

    // The damage one bullet or laser burn of the ship does, with the damage card's part.
    public float GetDamage()
    {
        float dmg = dmgBullet[typeBull];
        BulletController.CalculateCardDamage(ref dmg);
        return dmg;
    }

    // What a card of that level adds: 10, 15, 20 or 25 percent.
    public static float GetCardPercent(string card)
    {
        switch (DecodeData.Get(card, 0))
        {
            case 1:
                return 10 / 100f;
            case 2:
                return 15 / 100f;
            case 3:
                return 20 / 100f;
            case 4:
                return 25 / 100f;
        }
        return 0;
    }

    void UpdateSuper()
    {
        if (!super)
        {
            return;
        }
        timesuper += Time.deltaTime;
        if (timesuper >= timeSuperMax * (1f + GetCardPercent(GAMESTATE.CARD_SUPER_TIME)))
        {
            EndSuper();
        }
    }

    // Undoes Player.SuperPower: the super effects off, the lasers back to the gun level.
    void EndSuper()
    {
        super = false;
        timesuper = 0;
        for (int k = 0; k < mTransform.childCount; k++)
        {
            if (mTransform.GetChild(k).childCount > 3)
                mTransform.GetChild(k).GetChild(0).gameObject.SetActive(false);
        }
        UpdateLaserLevel();
        if (SingletonGame<PowerController>.Instance != null)
            SingletonGame<PowerController>.Instance.UpdateText();
    }

    // The laser (ship 5), fire (ship 9) and lasers (ship 10) sized to the gun level.
    void UpdateLaserLevel()
    {
        if (typeBull == TYPE_LASER)
            player.SetLevelLaze();
        else if (typeBull == TYPE_FIRE)
            player.SetLevelLaze9();
        else if (typeBull == TYPE_LASER10)
            player.SetLevelLaze10();
    }

    void UpdateFrozen()
    {
        if (!isFrozen || timeFrozenLeft <= 0)
        {
            return;
        }
        timeFrozenLeft -= Time.deltaTime;
        if (timeFrozenLeft <= 0)
        {
            BreakFrozen();
        }
    }

    // Ship 8 raises its shield whenever it is ready again; ship 9 readies its fire shield, which a hit puts back to
    // the start, then holds it up for a while.
    void UpdateSheild()
    {
        if (typeBull == TYPE_SHIELD)
        {
            player.ActiveShield();
            return;
        }
        if (typeBull != TYPE_FIRE)
        {
            return;
        }
        if (isFireSheild)
        {
            timeSheild -= Time.deltaTime;
            if (timeSheild <= 0)
            {
                EndFireSheild();
            }
            return;
        }
        if (!isFireSheildStart)
        {
            isFireSheildStart = true;
            timeSheild = timePrepareSheild;
            return;
        }
        timeSheild -= Time.deltaTime;
        if (timeSheild <= 0)
        {
            isFireSheild = true;
            timeSheild = timeFireSheild;
            if (fxFireSheild != null)
            {
                fxFireSheild.SetActive(true);
            }
            player.ActiveShieldBomb(true);
        }
    }

    void EndFireSheild()
    {
        CancelPrepareSheild();
        player.ActiveShieldBomb(false);
    }

    void UpdateFire()
    {
        timeFire -= Time.deltaTime;
        if (timeFire > 0)
        {
            return;
        }
        timeFire = delayFire;
        Fire();
    }

    // One shot: a stream more every two gun levels, side by side or fanned out by the ship's angle.
    void Fire()
    {
        int level = super ? LEVEL_SUPER : levelBull;
        int count = 1 + (level + 1) / 2;
        float dmg = GetDamage();
        Vector3 origin = mTransform.position + offsetFire;
        for (int i = 0; i < count; i++)
        {
            float k = i - (count - 1) / 2f;
            Quaternion rot = Quaternion.Euler(0, 0, -angleBullet[typeBull] * k);
            BulletController bullet = PoolUtils.Spawn<BulletController>(bulletNames[typeBull], origin + Vector3.right * (spaceBullet * k), rot);
            bullet.Fire(dmg, rot * Vector3.up, speedBullet);
        }
        if (psFireMuzzle != null)
        {
            psFireMuzzle.Play(true);
        }
    }

    // Each burn hurts every enemy the laser (two for ship 10) meets above the ship, wider and harder with the level.
    void UpdateLaser()
    {
        timeLaser -= Time.deltaTime;
        if (timeLaser > 0)
        {
            return;
        }
        timeLaser = delayLaser;
        int level = super ? LEVEL_SUPER : levelBull;
        float dmg = GetDamage() * (1f + 0.5f * level);
        Vector2 size = new Vector2(0.3f + 0.1f * level, 0.1f);
        float[] offsets = typeBull == TYPE_LASER10 ? new float[] { -laser10Space, laser10Space } : new float[] { 0 };
        HashSet<Enemy> enemies = new HashSet<Enemy>();
        foreach (float offset in offsets)
        {
            Vector2 origin = mTransform.position + offsetFire + Vector3.right * offset;
            foreach (RaycastHit2D hit in Physics2D.BoxCastAll(origin, size, 0, Vector2.up, laserLength))
            {
                Enemy enemy = hit.collider.GetComponentInParent<Enemy>();
                if (enemy != null)
                {
                    enemies.Add(enemy);
                }
            }
        }
        foreach (Enemy enemy in enemies)
        {
            enemy.TakeDamageByLazer(dmg);
        }
    }

    // Drag (ItemManager.isDrag): the ship moves as the finger moves; touch: it flies to the finger, or above it with
    // isBottom. A finger lifted while the game is not played (a dialog open) slows nothing.
    void UpdateControl()
    {
        if (ItemManager.isPause)
        {
            return;
        }
        if (!Input.GetMouseButton(0))
        {
            if (isTouch && Input.GetMouseButtonUp(0))
            {
                Time.timeScale = ItemManager.rate_Slow_Motion;
                Singleton<ItemInGamePlay>.Instance.ShowItem();
            }
            isTouch = false;
            return;
        }
        Vector3 finger = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (!isTouch)
        {
            isTouch = true;
            lastFinger = finger;
            Time.timeScale = 1f;
            Singleton<ItemInGamePlay>.Instance.HiddenItem();
        }
        if (!isFrozen)
        {
            Vector3 target;
            if (ItemManager.isDrag)
            {
                target = mTransform.position + finger - lastFinger;
            }
            else
            {
                target = finger + (ItemManager.isBottom ? Vector3.up * offsetBottom : Vector3.zero);
                target.z = mTransform.position.z;
                target = Vector3.MoveTowards(mTransform.position, target, speedTouch * Time.deltaTime);
            }
            mTransform.position = OnScreen(target);
        }
        lastFinger = finger;
    }

    Vector3 OnScreen(Vector3 position)
    {
        Camera camera = Camera.main;
        Vector3 center = camera.transform.position;
        float height = camera.orthographicSize - borderScreen;
        float width = camera.orthographicSize * camera.aspect - borderScreen;
        position.x = Mathf.Clamp(position.x, center.x - width, center.x + width);
        position.y = Mathf.Clamp(position.y, center.y - height, center.y + height);
        return position;
    }

    // The level is won: the ship leaves the screen upward.
    void FlyAway()
    {
        if (isFlyAway)
        {
            return;
        }
        isFlyAway = true;
        mTransform.DOMoveY(mTransform.position.y + flyAwayHeight, timeFlyAway).SetEase(Ease.InQuad);
    }
}
