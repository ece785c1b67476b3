/*
 * Runs one enemy or boss ship in a shoot-'em-up: it holds hit points, takes damage from bullets,
 * lasers and trigger contacts, and when hp reaches zero it runs the death steps of drops, score,
 * effects and despawn or destroy. SetInfo loads wave data and StartNew then rolls chances for
 * special behaviours (fire on death, fast dive, teleport, shield) and builds maxHp from the
 * current health. Those behaviours run as coroutines plus DOTween tweens that carry the ship away
 * and back to posReturn, and Update keeps pulling it home once isCheckReturn is set. Bosses also
 * scale an hp bar every frame and on a random timer become allowed to drop a mini-ship bonus.
 * Damage goes through the health property, whose setter passes the change through the virtual
 * OnHpChanged, and CheckDie then chooses between death and a refill when canDie is false.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;

/// <summary>
/// Awake caches components once per instance, Start builds wait objects and boss timers, and
/// OnEnable/OnDisable reset the tint, scale, frozen overlay and coroutines left over from an
/// earlier life, because Des hands the object back to PoolUtils for reuse.
/// </summary>
public class Enemy : MonoBehaviour
{
    /// <summary>
    /// On an enemyOld instance this makes Des despawn to the pool instead of destroying the
    /// GameObject, and makes OnEnable refill hp to maxHp.
    /// </summary>
    public bool dontDestroy = false;
    /// <summary>
    /// Optional bar; the health setter refreshes it only while its GameObject is active and hides
    /// it once hp drops to zero or below, and SetInfo turns it back on.
    /// </summary>
    public MGProgressBar healthBar;
    /// <summary>
    /// Lucky enemies get hp 300 + 100 * typeBull on enable, vanish after 10 seconds through
    /// HideLuckyEnemy, spawn BonusLucky on death, make Drop() return at once and never change
    /// SpawnEnemy.count.
    /// </summary>
    public bool isLucky = false;
    /// <summary>
    /// Mini enemies recolour through ImageChange and start the fly attack in Start; non-mini
    /// enemies get a new five-point posRandomFly array in Awake.
    /// </summary>
    public bool isMiniEnemy = false;
    private static string ANIM_DAMAGE_TRIGGER = "Damage";
    /// <summary>
    /// When set, ObjBossDes destroys this object and the boss hp bar's parent instead of this
    /// transform or its parent.
    /// </summary>
    public GameObject parentDes;
    /// <summary>
    /// Tinted red or yellow during a fast-attack windup and set back to white in OnEnable; sprLeft
    /// and sprRight must exist whenever sprBody is tinted.
    /// </summary>
    public SpriteRenderer sprBody, sprLeft, sprRight;
    // health
    public float hp = 0;
    /// <summary>
    /// Base max hp captured on the first SetHealthMult call; zero means it has not been captured
    /// yet.
    /// </summary>
    private float oriMaxHP = 0;
    /// <summary>
    /// Keeps Start from replacing maxHp with the current health more than once for a boss.
    /// </summary>
    public bool isMaxHPInitted;
    /// <summary>
    /// Divisor for the health bar ratio and for percent-based damage; a zero here gives an infinite
    /// or NaN ratio.
    /// </summary>
    public float maxHp = 0;

    /// <summary>
    /// Every write goes through OnHpChanged with the change from the current hp, so `health -= 5`
    /// passes delta -5 and the base class stores hp - 5; reads return hp as it is.
    /// </summary>
    public float health
    {
        get
        {
            return hp;
        }

        set
        {
            var delta = value - hp;
            var newval = OnHpChanged(delta);

            hp = newval;
            // The bar is refreshed only while visible, so once hidden at zero it stays hidden
            // until SetInfo turns it on again.
            if (healthBar != null && healthBar.gameObject.activeSelf)
            {
                UpdateHealthBar();
                if (hp <= 0)
                {
                    healthBar.gameObject.SetActive(false);
                }
            }
        }
    }

    public void UpdateHealthBar()
    {
        // Fraction filled, e.g. hp 30 of maxHp 120 gives 0.25; nothing clamps it, so hp above
        // maxHp gives a value over 1.
        healthBar.progress = this.hp / maxHp;
    }

    /// <summary>
    /// The base rule returns old hp plus delta as the new hp; overrides can reshape damage or
    /// healing before it is stored.
    /// </summary>
    protected virtual float OnHpChanged(float delta) { return hp + delta; }

    /// <summary>
    /// Rescales max hp from the captured base and keeps the current fill fraction. Example: a first
    /// call with maxHp 100, hp 80 and mult 2 captures base 100, keeps 0.8, and sets maxHp 200 and
    /// hp 160; a later call with mult 3 uses the same base 100 and gives maxHp 300 and hp 240.
    /// </summary>
    public void SetHealthMult(float healthMult)
    {
        if (oriMaxHP == 0)
        {
            // Takes the larger of maxHp and hp as the base, so an unset maxHp of 0 falls back to
            // hp.
            oriMaxHP = (maxHp >= hp) ? maxHp : hp;
        }

        // When hp is above maxHp, for example before maxHp is set, the enemy counts as 100% full.
        var oldPercent = (maxHp >= hp) ? hp / maxHp : 1f;

        maxHp = oriMaxHP * healthMult;
        // Writes hp directly, so OnHpChanged and the health bar are bypassed here.
        hp = oldPercent * maxHp;
    }

    /// <summary>
    /// Fetched in Start for bosses and for enemyOld; SpaceshipExplode calls its Explosion when it
    /// is present.
    /// </summary>
    private UbhSpaceship spaceShip;
    /// <summary>
    /// Enables the random Drop() on death; SetInfo sets it to true and Drop() overwrites it with
    /// whether a bonus type was available.
    /// </summary>
    public bool dropBonus;

    /// <summary>
    /// Percent chance from 0 to 100 that Drop() spawns anything; at 50 or more the drop becomes an
    /// even split between super and power bonuses.
    /// </summary>
    public int percentBonus;
    [HideInInspector]
    public bool checkTake = false;
    /// <summary>
    /// Limits drone-8 stay damage to one tick per 0.5 seconds; WaitReStayDmg clears it.
    /// </summary>
    private bool checkStayDmg = false;
    /// <summary>
    /// When false, reaching zero hp refills to maxHp instead of killing the enemy.
    /// </summary>
    public bool canDie = true;
    /// <summary>
    /// Seconds the windup tint is held before a dive; Start uses it once to build waitFastAttack.
    /// </summary>
    private float delayFastAttack = 1;

    /// <summary>
    /// Score added on death in endless, event and tournament modes.
    /// </summary>
    public int pointForDie;
    public bool boss = false;

    public bool BossWorld;
    public bool ClanWorld;

    /// <summary>
    /// Treated like a boss for the scale reset, the box collider lookup and the boss-style hit
    /// impacts.
    /// </summary>
    public bool enemy18;
    /// <summary>
    /// Upper bound for the random animation start delay: 0 means 0.7 to 2 seconds, -1 means the
    /// animation is never started automatically, and any other value is used as the upper bound.
    /// </summary>
    public float timeDelayAnim = 0;

    // boss
    public GameObject hpBoss;

    // fire bullet
    public float speedBullet;
    /// <summary>
    /// Added to the timeFlyEnd given to StartNew before the first shot.
    /// </summary>
    public float delayStartFire = 0;
    public bool isFire = false;
    /// <summary>
    /// When isLoop is set, FireLoop repeats Fire every timeLoop plus randomTimeShot seconds, with a
    /// floor of 0.1.
    /// </summary>
    public bool isLoop;
    public float timeLoop;

    [Header("Shield")]
    public bool isShield;
    /// <summary>
    /// Used for both the off and the on phase of the shield cycle in WaitDelayShield.
    /// </summary>
    public float delayTimeShield;
    public GameObject objShield;
    /// <summary>
    /// While true, OnTriggerEnter2D ignores player bullets; lasers check whether objShield is
    /// active instead.
    /// </summary>
    private bool protectByShield = false;

    /// <summary>
    /// Explodes through UbhSpaceship and is destroyed in Des unless dontDestroy is set.
    /// </summary>
    public bool enemyOld = false;
    /// <summary>
    /// Passed to ImageChange.ChangeAll; in StartNew type 12 never fires and never rolls fast or
    /// teleport attacks, and Des plays a bomb effect for type 11.
    /// </summary>
    public int typeEnemy;

    /// <summary>
    /// Per-enemy offset between -n and n added to timeLoop, picked in SetInfo.
    /// </summary>
    private float randomTimeShot;

    // other
    protected Transform mTransform;
    /// <summary>
    /// Cached from the singleton in Awake and used for weapon type, dive targets and the frozen
    /// effect.
    /// </summary>
    private PlayerController mPlayerController;
    private Animator mAnimatior;
    /// <summary>
    /// Told about laser hits through its TakeDmg.
    /// </summary>
    private EnemyFly eFly;

    // forFight
    private float[] percentSpecialPVP = new float[] { 0.50f, 0.6f, 0.70f, 0.8f, 0.9f, 1 };
    /// <summary>
    /// Tournament table with five steps for activeTourCP 1 to 5; e.g. activeTourCP 5 at wave 40
    /// gives 0.40 * 40 = 16%, and StartNew caps the result at 30.
    /// </summary>
    private float[] percentSpecialTour = new float[] { 0.20f, 0.25f, 0.30f, 0.35f, 0.40f };
    /// <summary>
    /// -1 means no roll was made; otherwise it holds a 0 to 101 roll that Des compares with
    /// maxRandomFire to decide whether fireSpecial shoots.
    /// </summary>
    private float randomFireSpecial = -1;
    private float randomFastAttack = -1;
    private float randomTeleAttack = -1;
    private float randomFrozenAttack = -1;
    private float randomFlyAttack = -1;
    private float randomFireEndless = -1;

    private static int checkTypeDuration;

    /// <summary>
    /// Boss hp bar transform that CheckUpdateHP scales on x.
    /// </summary>
    private Transform hpTransform;
    /// <summary>
    /// Kept so OnDisable can stop the boss hp loop started in OnEnable.
    /// </summary>
    private Coroutine ICheckUpdateHP;

    /// <summary>
    /// Rebuilt in Start and StartNew from delayTimeShield.
    /// </summary>
    private WaitForSeconds waitDelayShield;

    private EnemySpecial enemySpecial;
    /// <summary>
    /// When present, the enemy is counted in SpawnEnemy.count, and protect10 and destroy-all
    /// contacts treat it as a boss.
    /// </summary>
    public BossMove bossMove;

    /// <summary>
    /// Fraction of bullet speed removed by the slow-bullet card: levels 1 to 4 give 0.10, 0.15,
    /// 0.20 and 0.25, and any other value leaves 0.
    /// </summary>
    private float speedSlowPer;

    [Header("Special Attack")]
    public bool isFast;
    private WaitForSeconds waitFastAttack;
    private WaitForSeconds waitStartFastAttack;
    /// <summary>
    /// Pause of 3 to 6 seconds before each dive, chosen once in Awake.
    /// </summary>
    private float loopFastAttack;
    /// <summary>
    /// Local position the enemy snaps to after a dive, before flying back to posReturn.
    /// </summary>
    public Vector3 posReFastAttack;
    /// <summary>
    /// Red marks a dive aimed at the player; yellow is used for a straight drop.
    /// </summary>
    public Color red;
    /// <summary>
    /// Reset tint applied after the windup and in OnEnable.
    /// </summary>
    public Color white;
    /// <summary>
    /// Home point the special attacks return to; Des parents it back under this enemy at zero local
    /// offset before despawning.
    /// </summary>
    public Transform posReturn;
    private Vector3 posReturnUpdate;
    /// <summary>
    /// Percent chance that a dive aims at the player, rolled in CheckFastAttackPlayer.
    /// </summary>
    private float rateTargetPlayer;
    private bool isTargetPlayer;

    private Transform posPlayer;
    private Vector3 targetPlayer;
    private Quaternion rotToPlayer;

    /// <summary>
    /// When true, Update keeps tweening back to posReturn; each special attack clears it at its
    /// start and sets it when its return tween finishes.
    /// </summary>
    private bool isCheckReturn = false;

    // frozen
    [Header("Frozen")]
    public GameObject frozenObj;
    public SpriteRenderer frozenSpr;
    /// <summary>
    /// ShowFrozen picks index 0 to 2, so the array needs at least three sprites.
    /// </summary>
    public Sprite[] sprFrozen;
    private int randomFrozen;
    public bool checkFrozen;

    // frozen attack
    [Header("Frozen Attack")]
    public bool isFrozenAttack;
    public GameObject fxFrozenAtt;

    // tele attack
    [Header("Tele Attack")]
    public bool isTeleAttack;
    private WaitForSeconds waitTeleAttack;
    private Coroutine waitTeleCouroutine;
    /// <summary>
    /// Transform of the child Animator; Des resets its scale after a teleport attack.
    /// </summary>
    private Transform childrenTrans;
    private Vector3 newPosTele;
    /// <summary>
    /// Looked up only for regular enemies (not boss, enemy18 or enemyOld); the teleport attack
    /// turns it off while hidden.
    /// </summary>
    private BoxCollider2D boxCollider;

    // fly attack
    [Header("Bullet Aim Attack")]
    public UbhShotCtrl ubhAimFire;

    [Header("Fly Attack")]
    public UbhShotCtrl flyWeapon;
    public UbhLinearLockOnShot ubhShotFly;
    /// <summary>
    /// When set, Des hides the fly weapon, parents posReturn back and clears the flag.
    /// </summary>
    public bool isFlyAttack;
    /// <summary>
    /// Seconds waited before each fly pass.
    /// </summary>
    public float delayFly;
    /// <summary>
    /// Waypoints for the Catmull-Rom fly path; Awake replaces it with five zero vectors for
    /// non-mini enemies.
    /// </summary>
    public Vector3[] posRandomFly;
    private WaitForSeconds waitFlyAttack;
    private Coroutine waitFlyAttCouroutine;

    [Header("Other")]
    public GameObject fxFire;
    /// <summary>
    /// Shot pattern fired on death when the fire-special roll succeeds and the player is more than
    /// 3 units away.
    /// </summary>
    public UbhShotCtrl fireSpecial;

    /// <summary>
    /// Percent thresholds from 0 to 100 for the StartNew rolls; zero skips that roll.
    /// </summary>
    private float maxRandomFire = 0;
    private float maxFastAttack = 0;
    private float maxTeleAttack = 0;
    private float maxFlyAttack = 0;
    /// <summary>
    /// 0 or 1 at campaign difficulty 2; 0 enables the fast attack.
    /// </summary>
    private int typeAttack;

    /// <summary>
    /// Wave index read in StartNew and used to scale the PvP and tournament chances.
    /// </summary>
    private int waveIndex;

    // lucky
    private float randomSpawnQuest;
    private float randomSpawnLucky;
    /// <summary>
    /// 0 to 100 roll; below 5 a boss drops two quest items instead of one.
    /// </summary>
    private int randomQuestBoss;

    // mini ship
    private int randomMini;
    /// <summary>
    /// Index of the mini-ship bonus to drop, from 0 up to countAvaiableMini - 1.
    /// </summary>
    private int bonusMini;
    /// <summary>
    /// Set when the boss's random timer runs out; the next damaging hit spawns a mini-ship bonus,
    /// clears it and starts the timer again.
    /// </summary>
    private bool isAllowSpawn = false;
    /// <summary>
    /// Percent chance of a quest item from a normal enemy: 2 plus 0.3 per dropRateQuest point.
    /// </summary>
    private float dropQuestEnemy;
    /// <summary>
    /// Percent chance for a boss, compared with a 0 to 101 roll.
    /// </summary>
    private float dropQuestBoss;
    private Coroutine waitFastAttackCouroutine;
    /// <summary>
    /// Distance to the player at death; the death shot only fires beyond 3 units.
    /// </summary>
    private float distanceToPlayer;
    private WaitForSeconds waitSpawnMini;

    /// <summary>
    /// Awake runs once per instance, so values chosen here such as loopFastAttack and speedSlowPer
    /// stay fixed for the life of the instance.
    /// </summary>
    protected virtual void Awake()
    {
        mTransform = transform;

        mPlayerController = PlayerController.Instance;
        mAnimatior = mTransform.GetComponentInChildren<Animator>();
        if (mAnimatior != null)
        {
            this.childrenTrans = mAnimatior.GetComponent<Transform>();
        }
        eFly = GetComponent<EnemyFly>();
        if (boss)
        {
            if (hpBoss != null)
            {
                hpTransform = hpBoss.transform;
            }
            // Boss-world bosses other than MGBossController take hp from the shared boss-world
            // state; health is set before maxHp, so the setter's bar refresh still divides by the
            // old maxHp.
            if (BossWorld && !(this is MGBossController))
            {
                health = GAMESTATE.bossWorld.currHp;
                maxHp = GAMESTATE.bossWorld.startHp;
            }
        }

        // Only regular enemies need the collider, which the teleport attack switches off and on.
        if (!boss && !enemy18 && !enemyOld && GetComponent<BoxCollider2D>() != null)
        {
            boxCollider = GetComponent<BoxCollider2D>();
        }

        loopFastAttack = UnityEngine.Random.Range(3f, 6f);

        // Reads the saved slow-bullet card level; used by Fire to slow this enemy's bullets.
        switch (DecodeData.Get(GAMESTATE.CARD_SLOW_BULLET, 0))
        {
            case 1:
                speedSlowPer = 10 / 100f;
                break;
            case 2:
                speedSlowPer = 15 / 100f;
                break;
            case 3:
                speedSlowPer = 20 / 100f;
                break;
            case 4:
                speedSlowPer = 25 / 100f;
                break;
        }

        // Gives non-mini enemies their own waypoint array instead of sharing a serialized one.
        if (!isMiniEnemy)
        {
            posRandomFly = new Vector3[5];
        }
    }

    /// <summary>
    /// Runs on every activation, so it clears the visuals a pooled instance kept from its last
    /// life.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (boss)
        {
            // Starts the per-frame boss hp bar loop that OnDisable stops.
            ICheckUpdateHP = StartCoroutine(CheckUpdateHP());
        }
        if (isLucky)
        {
            // e.g. typeBull 2 gives 300 + 200 = 500 hp; it is written to hp directly, so
            // OnHpChanged is bypassed.
            hp = maxHp = 300 + 100 * mPlayerController.typeBull;
            // Despawns the lucky enemy after 10 seconds unless Des runs CancelInvoke first.
            Invoke("HideLuckyEnemy", 10f);
        }
        if (sprBody != null && sprBody.color != white)
        {
            sprBody.color = white;
            sprLeft.color = white;
            sprRight.color = white;
        }
        if (frozenObj != null && frozenObj.activeInHierarchy)
        {
            frozenObj.SetActive(false);
        }

        // Undoes the 1.2x swell a dive may have left; bosses and enemy18 keep their own scale.
        if (!enemy18 && !boss)
        {
            mTransform.localScale = Vector3.one;
        }
        // Lets the attack designer decide whether this regular enemy joins the fly attack.
        if (EnemyAttackDesign.instance != null && !enemyOld && !boss && !enemy18 && !isMiniEnemy)
        {
            EnemyAttackDesign.instance.CheckActiveFly(mTransform);
        }

        // Reused old-style enemies come back at full health.
        if (dontDestroy && enemyOld && hp < maxHp)
        {
            hp = maxHp;
        }
    }

    /// <summary>
    /// Restores the animator speed that StopAnim may have set to 0 and stops the stored fast,
    /// teleport and boss hp coroutines.
    /// </summary>
    private void OnDisable()
    {
        if (mAnimatior != null)
        {
            mAnimatior.speed = 1f;
        }
        if (checkFrozen)
        {
            checkFrozen = false;
        }
        if (waitFastAttackCouroutine != null)
        {
            StopCoroutine(waitFastAttackCouroutine);
        }
        if (waitTeleCouroutine != null)
        {
            StopCoroutine(waitTeleCouroutine);
        }
        if (boss)
        {
            StopCoroutine(ICheckUpdateHP);
        }
    }

    /// <summary>
    /// Runs once after Awake; builds reusable waits, quest drop rates and the boss shield and
    /// mini-ship timers.
    /// </summary>
    protected virtual void Start()
    {
        if (boss && BossWorld && this is MGBossController)
        {
            // MGBossController bosses receive boss-world hp here rather than in Awake.
            GetComponent<MGBossController>().SetHP_BossWorld(GAMESTATE.bossWorld.currHp, GAMESTATE.bossWorld.startHp);
        }

        waitHideLucky = new WaitForSeconds(10);
        waitFlyAttack = new WaitForSeconds(1);
        waitStartFastAttack = new WaitForSeconds(0.4f);
        waitFastAttack = new WaitForSeconds(delayFastAttack);
        // e.g. dropRateQuest 10 gives 2 + 3 = 5% for enemies and about 50 + 75 = 125% for bosses,
        // which passes any 0 to 101 roll.
        dropQuestEnemy = 2f + 0.3f * ItemManager.dropRateQuest;
        dropQuestBoss = 50f + 7.5000005f * ItemManager.dropRateQuest;
        // Exclusive upper bound on the random seconds between boss mini-ship chances, so each wait
        // is 1 to 39 seconds.
        maxRandomMiniByBoss = 40;

        bossMove = GetComponent<BossMove>();
        // Counted here and counted down in Des; lucky enemies are left out of both.
        if (bossMove != null && !isLucky) SpawnEnemy.count++;
        enemySpecial = gameObject.GetComponent<EnemySpecial>();
        checkTake = false;
        if (boss)
        {
            mgBoss = gameObject.GetComponent<MGBossController>();
            // shield
            waitDelayShield = new WaitForSeconds(delayTimeShield);
            if (isShield)
            {
                StartCoroutine(WaitDelayShield());
            }
            spaceShip = GetComponent<UbhSpaceship>();

            // Outside boss world a boss takes its starting health as maxHp, once.
            if (!BossWorld && !isMaxHPInitted)
            {
                maxHp = health;
                isMaxHPInitted = true;
            }

            // MGBossController bosses try to drop a mini-ship bonus on a repeating timer; other
            // bosses arm isAllowSpawn after a timer and drop on the next hit, unless they carry an
            // MGBaseModule, which SpawnMiniByBoss turns away.
            if (mgBoss != null)
            {
                StartCoroutine(WaitSpawnMiniBossThanh());
            }
            else
            {
                mgBossModule = gameObject.GetComponent<MGBaseModule>();
                randomMini = UnityEngine.Random.Range(1, maxRandomMiniByBoss);
                StartCoroutine(AllowMiniShipByBoss());
            }
        }
        else if (!boss && enemyOld)
        {
            spaceShip = GetComponent<UbhSpaceship>();
        }

        // Staggers animation starts so enemies in a wave don't move in step.
        if (timeDelayAnim == 0)
        {
            Invoke("StartAnim", UnityEngine.Random.Range(0.7f, 2));
        }
        else if (timeDelayAnim != -1)
        {
            Invoke("StartAnim", UnityEngine.Random.Range(0.7f, timeDelayAnim));
        }

        // Mini enemies skip StartNew, so their recolour and fly attack start here.
        if (isMiniEnemy)
        {
            mTransform.GetChild(0).GetChild(0).GetComponent<ImageChange>().ChangeAll(typeEnemy);
            if (EnemyAttackDesign.instance != null)
            {
                EnemyAttackDesign.instance.CheckActiveFly(mTransform, true);
            }
            StartFlyAttack();
        }
    }

    /// <summary>
    /// Loops forever by starting itself again after each 1 to 39 second wait; SpawnMiniByBoss still
    /// applies its own checks, so a cycle may drop nothing.
    /// </summary>
    IEnumerator WaitSpawnMiniBossThanh()
    {
        randomMini = UnityEngine.Random.Range(1, maxRandomMiniByBoss);
        yield return new WaitForSeconds(randomMini);
        SpawnMiniByBoss();
        StartCoroutine(WaitSpawnMiniBossThanh());
    }

    /// <summary>
    /// Needs isTeleAttack from the StartNew roll; StartCoroutine is not allowed on inactive
    /// objects, hence the active check.
    /// </summary>
    public void StartTeleAttack()
    {
        if (isTeleAttack && gameObject.activeInHierarchy)
        {
            waitTeleCouroutine = StartCoroutine(WaitAttackTele());
        }
    }

    /// <summary>
    /// One teleport cycle: wait 3 s, play the hide animation, after 1 s turn off the collider and
    /// pick x in -3..3 and y in -6..-2, move there 0.6 s later, warn with FxNotiTele 1.5 s later,
    /// reappear 1 s after that, play 0.6 s of show, wait 1 s, then tween back to posReturn over 1 s
    /// while the next cycle begins; a new cycle starts about 8.7 s after this one began.
    /// </summary>
    IEnumerator WaitAttackTele()
    {
        yield return new WaitForSeconds(3f);
        isCheckReturn = false;
        mAnimatior.SetInteger("state", 2);
        mAnimatior.SetBool("isHide", true);
        yield return new WaitForSeconds(1);
        SoundManager.Instance.PlaySoundFx(GAMESTATE.SOUND_TELEPORT);
        BulletController.SpawnImpact("FxEnemyTele", mTransform.position, Quaternion.identity, ImpactType.BulletImpact);
        // Turned off so bullets and contacts pass through while hidden; Des turns it back on if
        // the enemy dies mid-cycle.
        boxCollider.enabled = false;
        newPosTele.Set(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-2f, -6f), 0);
        if (isFrozenAttack)
        {
            fxFrozenAtt.SetActive(false);
        }
        yield return new WaitForSeconds(0.6f);
        mTransform.position = newPosTele;
        yield return new WaitForSeconds(1.5f);
        PoolUtils.Spawn("FxNotiTele", newPosTele, Quaternion.identity);
        yield return new WaitForSeconds(1f);
        boxCollider.enabled = true;
        SoundManager.Instance.PlaySoundFx(GAMESTATE.SOUND_TELEPORT);
        BulletController.SpawnImpact("FxEnemyTele", newPosTele, Quaternion.identity, ImpactType.BulletImpact);
        mTransform.position = newPosTele;
        mAnimatior.SetBool("isShow", true);
        if (isFrozenAttack)
        {
            fxFrozenAtt.SetActive(true);
        }
        yield return new WaitForSeconds(0.6f);
        mAnimatior.SetInteger("state", 1);
        mAnimatior.SetBool("isHide", false);
        mAnimatior.SetBool("isShow", false);
        yield return new WaitForSeconds(1f);
        // Sets isCheckReturn only after arriving so Update does not fight the return tween.
        mTransform.DOMove(posReturn.position, 1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            isCheckReturn = true;
        });
        StartCoroutine(WaitAttackTele());
    }

    /// <summary>
    /// Picks one of three frozen sprites and freezes the animator; the enemy stays frozen until
    /// something resets the animator speed, such as StartAnim or OnDisable.
    /// </summary>
    public void ShowFrozen()
    {
        randomFrozen = UnityEngine.Random.Range(0, 3);
        frozenSpr.sprite = sprFrozen[randomFrozen];
        frozenObj.SetActive(true);
        StopAnim();
    }

    /// <summary>
    /// Needs isFast from the StartNew roll and an active object.
    /// </summary>
    public void StartFastAttack()
    {
        if (isFast && gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitStartFastAttack());
        }
    }

    private IEnumerator WaitStartFastAttack()
    {
        yield return waitStartFastAttack;
        isCheckReturn = false;
        // Stores the handle so Des and OnDisable can stop the dive loop.
        waitFastAttackCouroutine = StartCoroutine(WaitFastAttack());
    }

    /// <summary>
    /// Alternates off and on for delayTimeShield seconds each, e.g. 2 gives 2 s off, 2 s on, and
    /// repeats while isShield stays true; Des clears isShield to end the chain.
    /// </summary>
    private IEnumerator WaitDelayShield()
    {
        yield return waitDelayShield;
        objShield.SetActive(true);
        protectByShield = true;
        yield return waitDelayShield;
        objShield.SetActive(false);
        protectByShield = false;
        if (isShield)
        {
            StartCoroutine(WaitDelayShield());
        }
    }

    public void StartFlyAttack()
    {
        if (gameObject.activeInHierarchy)
        {
            waitFlyAttCouroutine = StartCoroutine(WaitFlyAttack());
        }
    }

    /// <summary>
    /// Each pass waits delayFly, turns on the fly weapon and follows posRandomFly over timeFly,
    /// then returns over 1.5 s; the next pass begins timeFly + timeWaitNextFly after the path
    /// started, so the full period is delayFly + timeFly + timeWaitNextFly.
    /// </summary>
    private IEnumerator WaitFlyAttack()
    {
        isCheckReturn = false;
        yield return new WaitForSeconds(delayFly);
        flyWeapon.gameObject.SetActive(true);
        flyWeapon.StartShotRoutine();
        // PathMode.Ignore keeps the ship from rotating along the path; 10 is the path resolution.
        mTransform.DOPath(posRandomFly, EnemyAttackDesign.instance.timeFly, PathType.CatmullRom, PathMode.Ignore, 10, null).SetEase(Ease.Linear).OnComplete(() =>
        {
            mTransform.DOMove(posReturn.position, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                isCheckReturn = true;
                flyWeapon.gameObject.SetActive(false);
            });
        });
        yield return new WaitForSeconds(EnemyAttackDesign.instance.timeFly + EnemyAttackDesign.instance.timeWaitNextFly);
        StartCoroutine(WaitFlyAttack());
    }

    /// <summary>
    /// Subtracts integer damage through the health setter, clamps at 0 and runs CheckDie; it
    /// returns health after CheckDie, so an enemy with canDie false returns its refilled maxHp.
    /// </summary>
    public virtual float TakeDame(int _dame)
    {
        health -= _dame;
        if (health <= 0)
        {
            health = 0;
            CheckDie();
        }
        return health;
    }

    public void UpHp(int lvl)
    {
        // Integer maths, e.g. lvl 25: 10 + (2 - 1) * 3 - 5 = 8; lvl 5: 10 - 3 - 5 = 2; lvl 9 gives
        // -2, so low levels can lower health. maxHp then matches the new health.
        int up = 10 + (lvl / 10 - 1) * 3 - lvl % 10;
        health += up;
        maxHp = health;
    }

    /// <summary>
    /// Prepares an enemy for a new wave: resets shield and special-attack state, rolls the special
    /// chances for the current mode, then rebuilds maxHp from the current health, so SetInfo has to
    /// set health first.
    /// </summary>
    public void StartNew(float timeFlyEnd, int color = 0)
    {
        if (typeEnemy == 12)
        {
            isFire = false;
        }
        // Recolours the sprites to match typeEnemy.
        mTransform.GetChild(0).GetChild(0).GetComponent<ImageChange>().ChangeAll(typeEnemy);
        if (timeDelayAnim == 0)
        {
            Invoke("StartAnim", UnityEngine.Random.Range(0.7f, 2));
        }
        else if (timeDelayAnim != -1)
        {
            Invoke("StartAnim", UnityEngine.Random.Range(0.7f, timeDelayAnim));
        }

        if (isFire)
        {
            // timeFlyEnd delays the first shot until the entry flight is over.
            StartCoroutine(StartFire(timeFlyEnd));
        }

        // Clears a shield left on from the last life before a new shield cycle starts.
        if (objShield.activeInHierarchy)
        {
            objShield.SetActive(false);
            protectByShield = false;
        }
        waitDelayShield = new WaitForSeconds(delayTimeShield);
        if (isShield)
        {
            StartCoroutine(WaitDelayShield());
        }
        // Rolls from the last life are cleared so they can't leak into this wave.
        checkStayDmg = false;
        maxRandomFire = 0;
        maxFastAttack = 0;
        maxTeleAttack = 0;
        maxFlyAttack = 0;
        randomFireSpecial = -1;
        randomFastAttack = -1;
        randomTeleAttack = -1;
        randomFrozenAttack = -1;
        isFast = isTeleAttack = isCheckReturn = false;
        waveIndex = LevelManager.Instance.GetWave();
        if (GameManager.Instance.isCampaign)
        {
            // Later campaign levels raise the teleport and fire-on-death chances, e.g. level 130
            // gives 10% each.
            if (GameManager.levelScene > 120 && GameManager.levelScene <= 128)
            {
                maxTeleAttack = 5;
                maxRandomFire = 7;
            }
            else if (GameManager.levelScene > 128 && GameManager.levelScene <= 132)
            {
                maxTeleAttack = 10;
                maxRandomFire = 10;
            }
            else if (GameManager.levelScene > 132)
            {
                maxTeleAttack = 12;
                maxRandomFire = 12;
            }

            // Difficulty replaces the level-based fire chance: difficulty 1 gives 7% and
            // difficulty 2 gives 14%; at difficulty 2 half the rolls (typeAttack 0) also get a 14%
            // dive chance with 20% aimed at the player.
            if (GameManager.difficultLevelCampaign == 1)
            {
                maxRandomFire = 7;
            }
            else if (GameManager.difficultLevelCampaign == 2)
            {
                maxRandomFire = 14;
                typeAttack = UnityEngine.Random.Range(0, 2);
                if (typeAttack == 0)
                {
                    maxFastAttack = 14;
                    rateTargetPlayer = 20;
                }
            }
        }
        else if ((GameManager.Instance.fourPvP || GameManager.Instance.multiPlayer))
        {
            // e.g. activeTourCP 3 at wave 10 gives 0.7 * 10 = 7% for both dive and fire; nothing
            // caps it, so at factor 1 and wave 110 the chance of 110 beats every roll up to 101.
            maxFastAttack = percentSpecialPVP[(int)ItemManager.activeTourCP - 1] * waveIndex;
            rateTargetPlayer = maxFastAttack;
            maxRandomFire = percentSpecialPVP[(int)ItemManager.activeTourCP - 1] * waveIndex;
        }
        else if (GameManager.Instance.isTournament)
        {
            maxRandomFire = percentSpecialTour[(int)ItemManager.activeTourCP - 1] * waveIndex;
            if (maxRandomFire > 30)
            {
                maxRandomFire = 30;
            }
        }
        else if (GameManager.Instance.endless)
        {
            // 0.2 per wave, e.g. wave 50 gives 10%, capped at 20 from wave 100 on.
            maxFastAttack = 0.2f * LevelManager.Instance.GetWave();
            if (maxFastAttack > 20)
            {
                maxFastAttack = 20;
            }
            rateTargetPlayer = maxFastAttack;

            maxRandomFire = 0.2f * LevelManager.Instance.GetWave();
            if (maxRandomFire > 20)
            {
                maxRandomFire = 20;
            }
        }

        // Special drone mode overrides the dive and teleport chances, e.g. levelDroneSpecial 3
        // gives 5 + 6 = 11%.
        if (ItemManager.isSpecialMode && ItemManager.isSpecialDrone)
        {
            maxFastAttack = 5 + ItemManager.levelDroneSpecial * 2;
            maxTeleAttack = 5 + ItemManager.levelDroneSpecial * 2;
            rateTargetPlayer = maxFastAttack;
        }

        if (!ItemManager.isSpecialMode && maxRandomFire != 0)
        {
            // fxFire flags an enemy that will shoot fireSpecial when it dies; Des compares the
            // same roll again.
            randomFireSpecial = UnityEngine.Random.Range(0f, 101f);
            if (randomFireSpecial <= maxRandomFire && randomFireSpecial != -1)
            {
                fxFire.SetActive(true);
            }
        }

        if (maxFastAttack != 0 && typeEnemy != 12)
        {
            randomFastAttack = UnityEngine.Random.Range(0f, 101f);
            if (randomFastAttack <= maxFastAttack)
            {
                isFast = true;
            }
        }

        // Teleport is rolled only when the dive did not win, so an enemy gets at most one of the
        // two.
        if (maxTeleAttack != 0 && typeEnemy != 12 && !isFast)
        {
            randomTeleAttack = UnityEngine.Random.Range(0f, 101f);
            if (randomTeleAttack <= maxTeleAttack)
            {
                isTeleAttack = true;
            }
        }

        // e.g. health 100 at difficulty 2: 100 + 0.5 * 2 * 100 = 200, x1.5 frozen = 300, +15% skin
        // = 345, x2 drone = 690, x2 event = 1380.
        maxHp = health;

        maxHp = maxHp + 0.5f * GameManager.difficultLevelCampaign * maxHp;
        if (isFrozenAttack)
        {
            maxHp *= 1.5f;
            fxFrozenAtt.SetActive(true);
        }
        if (ItemManager.isSpecialSkin)
        {
            maxHp += maxHp * (15 / 100f);
        }
        if (ItemManager.isSpecialDrone)
        {
            maxHp *= 2;
        }

        if (GameManager.Instance.isEvent)
        {
            maxHp *= 2;
        }
        // Sets hp directly to full, bypassing OnHpChanged and the bar.
        hp = maxHp;
    }

    /// <summary>
    /// The int roll covers 0 to 100, so rateTargetPlayer 20 succeeds on 21 of 101 values, about
    /// 20.8%; the result is also kept in isTargetPlayer for the dive.
    /// </summary>
    private bool CheckFastAttackPlayer()
    {
        float randomTarget = UnityEngine.Random.Range(0, 101);
        if (randomTarget <= rateTargetPlayer)
        {
            isTargetPlayer = true;
        }
        else
        {
            isTargetPlayer = false;
        }
        return isTargetPlayer;
    }

    /// <summary>
    /// Dive: wait loopFastAttack, swell to 1.2x and tint over 1 s, hold for delayFastAttack, snap
    /// back to white and normal size, raise the shield so bullets are ignored, then either rush at
    /// the player or drop to y -8, snap to posReFastAttack and fly home in 1.5 s.
    /// </summary>
    private IEnumerator WaitFastAttack()
    {
        yield return new WaitForSeconds(loopFastAttack);

        mTransform.DOScale(1.2f, 1);
        if (CheckFastAttackPlayer())
        {
            sprBody.DOColor(red, 1f);
            sprLeft.DOColor(red, 1f);
            sprRight.DOColor(red, 1f);
        }
        else
        {
            sprBody.DOColor(Color.yellow, 1f);
            sprLeft.DOColor(Color.yellow, 1f);
            sprRight.DOColor(Color.yellow, 1f);
        }
        yield return waitFastAttack;

        sprBody.DOColor(white, 0.2f);
        sprLeft.DOColor(white, 0.2f);
        sprRight.DOColor(white, 0.2f);
        mTransform.DOScale(1f, 0.2f);

        objShield.SetActive(true);
        protectByShield = true;

        if (isTargetPlayer)
        {
            posPlayer = mPlayerController.transform;

            // Aims past the player: player position plus a third of the enemy-to-player vector,
            // e.g. enemy at (0,4) and player at (0,-2) give (0, (-8 - 4) / 3) = (0,-4).
            targetPlayer.Set((4 * posPlayer.position.x - mTransform.position.x) / 3, (4 * posPlayer.position.y - mTransform.position.y) / 3, 0);
            // Faces along the enemy-player line with back as up; zeroing x and y keeps only the z
            // and w parts, so the tween turns the sprite about the z axis.
            rotToPlayer = Quaternion.LookRotation(mTransform.position - posPlayer.localPosition, Vector3.back);
            rotToPlayer.x = rotToPlayer.y = 0f;

            mTransform.DORotateQuaternion(rotToPlayer, 0.5f).OnComplete(() =>
            {
                mTransform.DOMove(targetPlayer, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // Snaps to the re-entry point and clears the dive rotation before flying home.
                    mTransform.localPosition = posReFastAttack;
                    mTransform.localEulerAngles = Vector3.zero;
                    mTransform.DOMove(posReturn.position, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        isCheckReturn = true;
                        protectByShield = false;
                        objShield.SetActive(false);

                        // A posReturn beyond x of plus or minus 4 removes the enemy through Des
                        // instead of starting another dive.
                        if (posReturn.position.x < -4f || posReturn.position.x > 4f)
                        {
                            Des();
                        }
                        else
                        {
                            StartFastAttack();
                        }
                    });

                });
            });
        }
        else
        {
            // A non-aimed dive just drops off the bottom of the screen with an accelerating ease.
            mTransform.DOMoveY(-8, 1).SetEase(Ease.InQuad).OnComplete(() =>
            {
                mTransform.localPosition = posReFastAttack;

                mTransform.DOMove(posReturn.position, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    isCheckReturn = true;
                    protectByShield = false;
                    objShield.SetActive(false);
                    if (posReturn.position.x < -4f || posReturn.position.x > 4f)
                    {
                        Des();
                    }
                    else
                    {
                        StartFastAttack();
                    }
                });
            });
        }
    }

    /// <summary>
    /// Fires the aimed pattern once; the active check keeps StartShotRoutine off inactive objects.
    /// </summary>
    public void FireAimAttack()
    {
        if (gameObject.activeInHierarchy)
        {
            ubhAimFire.StartShotRoutine();
        }
    }

    /// <summary>
    /// While isCheckReturn is set and local x differs from posReturn's world x, a new 0.2 s tween
    /// toward posReturn starts every frame.
    /// </summary>
    protected virtual void Update()
    {
        if (isCheckReturn)
        {
            if (mTransform.localPosition.x != posReturn.position.x)
            {
                mTransform.DOMove(posReturn.position, 0.2f).SetEase(Ease.Linear);
            }
        }
    }

    /// <summary>
    /// Waits delayStartFire plus the entry delay, then fires one shot or starts the repeating loop.
    /// </summary>
    private IEnumerator StartFire(float delaytime)
    {
        yield return new WaitForSeconds(delayStartFire + delaytime);
        if (isLoop)
        {
            FireLoop();
        }
        else
        {
            Fire();
        }
    }

    /// <summary>
    /// Starts firing with no entry delay.
    /// </summary>
    public void ActiveFire()
    {
        StartCoroutine(StartFire(0));
    }

    /// <summary>
    /// Loads wave data into a pooled enemy; health goes through the setter first, so OnHpChanged
    /// sees the change from the last life's hp. StartNew is expected to follow.
    /// </summary>
    public void SetInfo(int hp, int percentDrop, int point, float delayFireStart, float speedBullet, bool isFire, bool isLoop, float timeLoop, bool isShield, float timeDelayShield, bool isFrozenAttack, int typeEnemy = 0, float randomTimeShot = 0)
    {
        if (healthBar != null) healthBar.gameObject.SetActive(true);
        this.health = hp;
        this.dropBonus = true;
        this.percentBonus = percentDrop;
        this.pointForDie = point;
        this.speedBullet = speedBullet;
        this.isFire = isFire;
        this.isLoop = isLoop;
        this.timeLoop = timeLoop;
        this.isShield = isShield;
        this.delayTimeShield = timeDelayShield;
        this.isFrozenAttack = isFrozenAttack;
        this.delayStartFire = delayFireStart;
        this.typeEnemy = typeEnemy;
        checkTake = false;

        this.randomTimeShot = 0;
        if (randomTimeShot != 0)
        {
            // e.g. randomTimeShot 1 picks an offset between -1 and 1.
            this.randomTimeShot = UnityEngine.Random.Range(-randomTimeShot, randomTimeShot);
        }
        // The check uses the parameter, not the chosen offset: timeLoop 1.5 with parameter 1 gives
        // 2.5 and nothing changes; timeLoop 0.5 gives 1.5 < 2, so timeLoop becomes 1 and the loop
        // period is 1 plus the offset.
        if (timeLoop + randomTimeShot < 2 && randomTimeShot != 0)
        {
            this.timeLoop = 2 - randomTimeShot;
        }
    }

    /// <summary>
    /// Spawns one pooled bullet; speed rises with campaign difficulty and falls with the slow card,
    /// e.g. base 10, difficulty 2 and card 25%: 10 + 0.5 * 10 - 2.5 = 12.5.
    /// </summary>
    private void Fire()
    {
        if (!isFire) return;

        EBull bull = PoolUtils.Spawn<EBull>("BullEnemy", mTransform.position, Quaternion.identity);
        bull.speed = speedBullet + (GameManager.difficultLevelCampaign * 2 + 1) / 10f * speedBullet - speedBullet * speedSlowPer;
    }

    /// <summary>
    /// Repeats Fire until CancelInvoke in Des; Fire checks isFire again on every shot.
    /// </summary>
    private void FireLoop()
    {
        if (!isFire) return;

        float time = timeLoop + randomTimeShot;
        if (time <= 0.1f)
        {
            time = 0.1f;
        }
        InvokeRepeating("Fire", 0f, time);
    }

    /// <summary>
    /// State 1 is the idle or move state also set after a teleport; speed 1 undoes StopAnim.
    /// </summary>
    public void StartAnim()
    {
        if (mAnimatior != null)
        {
            mAnimatior.SetInteger("state", 1);
            mAnimatior.speed = 1f;
        }
    }

    /// <summary>
    /// Freezes the animation by setting speed to 0.
    /// </summary>
    private void StopAnim()
    {
        if (mAnimatior != null)
        {
            mAnimatior.speed = 0f;
        }
    }

    /// <summary>
    /// Runs every frame for bosses: clamps negative health to 0 through the setter and scales
    /// hpTransform on x, e.g. 250 of 1000 gives 0.25.
    /// </summary>
    public IEnumerator CheckUpdateHP()
    {
        float _health;
        for (; ; )
        {
            if (health < 0)
            {
                health = 0;
            }

            _health = health;
            if (hpTransform != null)
            {
                hpTransform.localScale = new Vector3(_health / maxHp, 1, 1);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Copies health through the setter plus the drop and score settings; maxHp and the attack
    /// settings are left as they are.
    /// </summary>
    public void SetAll(Enemy ene)
    {
        this.health = ene.health;
        this.dropBonus = ene.dropBonus;
        this.percentBonus = ene.percentBonus;
        this.pointForDie = ene.pointForDie;
    }

    /// <summary>
    /// Laser damage path; it returns early on an active shield object, an inactive GameObject or an
    /// enemy already at zero. For bosses a nonzero percent replaces dmg with that share of maxHp,
    /// e.g. 2% of 5000 = 100.
    /// </summary>
    public void TakeDamageByLazer(float dmg, float dmgPercentatePerBoss = 0)
    {
        if (objShield != null && objShield.activeInHierarchy)
        {
            return;
        }
        if (!gameObject.activeSelf) return;
        if (health <= 0) return;

        if (eFly != null)
        {
            eFly.TakeDmg();
        }
        float damgeToTakeForBoss = maxHp * dmgPercentatePerBoss / 100;
        if (boss && damgeToTakeForBoss != 0)
        {
            dmg = damgeToTakeForBoss;
        }
        health -= dmg;
        if (BossWorld)
        {
            // In boss world the damage is added to the running total for the turn.
            ItemManager.totalDameInTurn = dmg + ItemManager.totalDameInTurn;
        }
        if (!checkTake)
        {
            TakeDmg();
        }
        // Spends an armed boss mini-ship chance on this hit and starts a new 1 to 39 second timer.
        if (isAllowSpawn)
        {
            SpawnMiniByBoss();
            randomMini = UnityEngine.Random.Range(1, maxRandomMiniByBoss);
            StartCoroutine(AllowMiniShipByBoss());
            isAllowSpawn = false;
        }
        // Immortal enemies are refilled to full instead of dying.
        if (health <= 0 && !canDie)
        {
            hp = maxHp;
        }
        else if (health <= 0)
        {
            // Death steps: lucky item or possible mini-ship bonus, score, explosion, sound,
            // booster or random drop, then BossDes or Des.
            if (isLucky)
            {
                SpawnLucky();
            }
            else
            {
                SpawnMiniship();
            }

            if (GameManager.Instance.endless || GameManager.Instance.isEvent || GameManager.Instance.isTournament)
            {
                if (UIGameplay.instance.scoreController != null)
                {
                    UIGameplay.instance.scoreController.AddPoint(pointForDie);
                }
            }
            if (!boss && !enemyOld)
            {
                if (ItemManager.isSpecialMode)
                {
                    PoolUtils.Spawn("ExplosionSpecial", mTransform.position, Quaternion.identity);
                }
                else
                {
                    BulletController.SpawnImpact("Explosion", mTransform.position, Quaternion.identity, ImpactType.DeadExplosion);
                }
            }
            else if (boss || enemyOld)
            {
                SpaceshipExplode();
            }
            if (boss && GameObject.Find("BossKill") != null)
            {
                Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_ENEMY_DIE);
            }
            else
            {
                Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_ENEMY_DIE);
            }

            // A pending power-up booster drops from the first enemy killed and is used up; in
            // modes that don't allow it the flag is only cleared.
            if (ItemManager.powerUp)
            {
                if (!GameManager.Instance.multiPlayer && !GameManager.Instance.fourPvP
                    && !GameManager.Instance.isEvent && !GameManager.Instance.bossCampaign)
                {
                    Drop(BonusController.TYPE_POWER);
                    ItemManager.powerUp = false;
                    AchivermentManager.coutBoosterUse += 1;
                    Singleton<AchivermentManager>.Instance.UpdateData();
                    DailyQuestManager.UpdateData(1, TypeDailyQuest.OTHER, 28);
                }
                else
                {
                    ItemManager.powerUp = false;
                }
            }
            else if (ItemManager.superPower)
            {
                if (!GameManager.Instance.multiPlayer && !GameManager.Instance.fourPvP)
                {
                    Drop(BonusController.TYPE_SUPER);
                    ItemManager.superPower = false;
                    AchivermentManager.coutBoosterUse += 1;
                    Singleton<AchivermentManager>.Instance.UpdateData();
                    DailyQuestManager.UpdateData(1, TypeDailyQuest.OTHER, 28);
                }
                else
                {
                    ItemManager.superPower = false;
                }
            }
            else if (dropBonus)
            {
                Drop();
            }
            if (boss)
            {
                BossDes();
            }
            else
            {
                Des();
            }
        }
    }

    /// <summary>
    /// Drone-8 beams hurt while they overlap, at most once per 0.5 s, and only during play with
    /// health above zero.
    /// </summary>
    void OnTriggerStay2D(Collider2D c)
    {
        if (c.CompareTag("bullDrone8"))
        {
            if (GameManager.state == GameManager.State.Playing)
            {
                if (health > 0)
                {
                    if (!checkTake)
                    {
                        TakeDmg();
                    }
                    if (!checkStayDmg)
                    {
                        BulletController.SpawnImpact("EffHitBull7", mTransform.position, Quaternion.identity, ImpactType.BulletImpact);
                        StartCoroutine(WaitReStayDmg());
                        health -= c.gameObject.GetComponent<BulletDrone8>().damage;
                        CheckDie();
                        checkStayDmg = true;
                    }
                }
            }
        }
    }

    IEnumerator WaitReStayDmg()
    {
        yield return new WaitForSeconds(0.5f);
        checkStayDmg = false;
    }

    /// <summary>
    /// Player bullets do damage during play unless the shield is up; the other tags handle special
    /// projectiles and screen-clear effects.
    /// </summary>
    void OnTriggerEnter2D(Collider2D c)
    {
        if (c.CompareTag("bull"))
        {
            if (GameManager.state == GameManager.State.Playing)
            {
                if (health > 0 && !protectByShield)
                {
                    DoCollideWithBullet(c);
                }
            }
        }

        // The protect ball is used up on contact; bosses take its damage, and other enemies are
        // removed through Des without drops or score.
        if (c.CompareTag("protect10"))
        {
            BulletController.SpawnImpact("Explosion", mTransform.position, Quaternion.identity, ImpactType.DeadExplosion);
            c.gameObject.SetActive(false);
            Player.Instance.ship10Controller.countBall -= 1;
            Player.Instance.ship10Controller.CheckBallState();
            if (bossMove != null)
            {
                var bullet = c.gameObject.GetComponent<BallProtectShip10>();
                health -= bullet.dmg;
                if (!checkTake)
                {
                    TakeDmg();
                }
                CheckDie();
            }
            else
            {
                Des();
            }
        }
        // A full clear removes non-boss enemies through Des with no drops or score.
        if (c.CompareTag("destroyall"))
        {
            if (bossMove == null)
            {
                if (ItemManager.isSpecialMode)
                {
                    PoolUtils.Spawn("ExplosionSpecial", mTransform.position, Quaternion.identity);
                }
                else
                {
                    BulletController.SpawnImpact("Explosion", mTransform.position, Quaternion.identity, ImpactType.DeadExplosion);
                }
                Des();
            }
        }
        // e.g. 50 hp loses 15 and keeps 35; 10 or less goes straight to 0. Bosses, boss world and
        // clan boss are left alone.
        if (c.CompareTag("enemydestroyall"))
        {
            if (bossMove == null && !GameManager.Instance.isBossWorld && !GameManager.Instance.isClanBoss)
            {
                if (health <= 10)
                {
                    health = 0;
                }
                else
                {
                    health -= health * 0.3f;
                }
                CheckDie();
            }
        }
    }

    /// <summary>
    /// Picks the damage rule by the player's weapon type, then plays a hit effect, starts the hit
    /// jump, checks for death, spends a boss mini-ship chance and decides whether the bullet
    /// survives.
    /// </summary>
    protected virtual void DoCollideWithBullet(Collider2D c)
    {
        BulletController bc = c.gameObject.GetComponent<BulletController>();
        if (PlayerController.Instance.typeBull == PlayerController.TYPE_FIRE)
        {
            // With no percent set, the fire weapon uses dmgPerEnemy on regular enemies when it is
            // nonzero and plain dmg otherwise.
            if (bc.dmgPercentagePerEnemy == 0 && bc.dmgPercentagePerBoss == 0)
            {
                if (!boss && bc.dmgPerEnemy != 0)
                {
                    health -= bc.dmgPerEnemy;
                }
                else
                {
                    health -= bc.dmg;
                    if (BossWorld)
                    {
                        ItemManager.totalDameInTurn = bc.dmg + ItemManager.totalDameInTurn;
                    }
                }
            }
            else
            {
                float dmgToEnemy = 0;
                if (boss)
                {
                    // Percent of maxHp, e.g. 3% on a 2000 hp boss is 60, before the card modifier.
                    dmgToEnemy = bc.dmgPercentagePerBoss * maxHp / 100f;
                }
                else
                {
                    dmgToEnemy = bc.dmgPercentagePerEnemy * maxHp / 100f;
                }
                BulletController.CalculateCardDamage(ref dmgToEnemy);
                health -= dmgToEnemy;
                if (BossWorld)
                {
                    ItemManager.totalDameInTurn = dmgToEnemy + ItemManager.totalDameInTurn;
                }
            }
        }
        else if (PlayerController.Instance.typeBull == PlayerController.TYPE_LASER10)
        {
            if (!boss)
            {
                health -= bc.dmg;
            }
            else
            {
                health -= bc.dmg;
                if (BossWorld)
                {
                    ItemManager.totalDameInTurn = bc.dmg + ItemManager.totalDameInTurn;
                }
            }
        }
        else
        {
            health -= bc.dmg;
            if (BossWorld)
            {
                ItemManager.totalDameInTurn = bc.dmg + ItemManager.totalDameInTurn;
            }
        }

        // Heavier targets get a larger hit effect placed a third of a unit above the bullet.
        if (boss || enemy18 || enemyOld)
        {
            if (PlayerController.Instance.typeBull == PlayerController.TYPE_FIRE)
            {
                BulletController.SpawnImpact("EffHitBull8", c.gameObject.transform.position + Vector3.up / 3, Quaternion.identity, ImpactType.BulletImpact);
            }
            else if (PlayerController.Instance.typeBull == 6 && ItemManager.indexSkinSpaceship7 == 2)
            {
                BulletController.SpawnImpact("EffHitBull8", c.gameObject.transform.position + Vector3.up / 3, Quaternion.identity, ImpactType.BulletImpact);
            }
            else
            {
                BulletController.SpawnImpact("EffBossHit", c.gameObject.transform.position + Vector3.up / 3, Quaternion.identity, ImpactType.BulletImpact);
            }
        }
        if (!checkTake)
        {
            TakeDmg();
        }
        CheckDie();

        if (isAllowSpawn)
        {
            SpawnMiniByBoss();
            randomMini = UnityEngine.Random.Range(1, maxRandomMiniByBoss);
            StartCoroutine(AllowMiniShipByBoss());
            isAllowSpawn = false;
        }

        // Bosses destroy the bullet unless it is type 31 or a skill-10 bullet; on regular enemies
        // invisible bullets pass through with DecreaseDamageAfterHitEnemy(30), and type 101 is
        // weakened and keeps flying.
        if (boss)
        {
            if (bc.GetTypeBullet() != 31 && !bc.isSkill10)
            {
                bc.Destroy();
            }
        }
        else
        {
            if (bc.InvisibleBullet)
            {
                bc.DecreaseDamageAfterHitEnemy(30);
            }
            else
            {
                if (bc.GetTypeBullet() == 101)
                {
                    bc.ReduceDmgMini7();
                    BulletController.SpawnImpact("EffHitBull8Skin1", mTransform.position, Quaternion.identity, ImpactType.BulletImpact);
                }
                else if (bc.GetTypeBullet() != 31 && !bc.isSkill10)
                {
                    bc.Destroy();
                }
                else if (boss && bc.GetTypeBullet() != 31 && !bc.isSkill10)
                {
                    bc.Destroy();
                }
            }
        }
    }

    /// <summary>
    /// Needs a saved level of 4 or more, quests available, and none of multiplayer, boss world,
    /// four-player PvP or level 0; bosses roll against dropQuestBoss and then drop two items when a
    /// 0 to 100 roll lands below 5.
    /// </summary>
    private void SpawnQuest()
    {
        if (DecodeData.Get(GAMESTATE.LEVEL, 0) < 4)
        {
            return;
        }
        if (!ItemManager.isQuestAvaiable)
        {
            return;
        }
        if (GameManager.Instance.multiPlayer || GameManager.Instance.bossWorld || GameManager.Instance.fourPvP || GameManager.levelScene == 0) return;
        if (boss)
        {
            randomSpawnQuest = UnityEngine.Random.Range(0f, 101f);
            if (randomSpawnQuest <= dropQuestBoss)
            {
                randomQuestBoss = UnityEngine.Random.Range(0, 101);
                if (randomQuestBoss < 5)
                {
                    PoolUtils.Spawn("BonusQuest", mTransform.position, Quaternion.identity);
                    PoolUtils.Spawn("BonusQuest", mTransform.position, Quaternion.identity);
                }
                else
                {
                    PoolUtils.Spawn("BonusQuest", mTransform.position, Quaternion.identity);
                }
            }
        }
        else
        {
            randomSpawnQuest = UnityEngine.Random.Range(0f, 101f);
            if (randomSpawnQuest < dropQuestEnemy)
            {
                PoolUtils.Spawn("BonusQuest", mTransform.position, Quaternion.identity);
            }
        }
    }

    /// <summary>
    /// Regular enemies have a 2 in 101 chance (0 or 1 out of 0 to 100); indices 6 and 7 are skipped
    /// if that mini-ship is already active, and isDropMini blocks more drops until GameManager
    /// clears it.
    /// </summary>
    private void SpawnMiniship()
    {
        if (ItemManager.countAvaiableMini == 0)
        {
            return;
        }
        if (GameManager.levelScene == 0 && GameManager.Instance.isCampaign) return;
        if (GameManager.Instance.isDropMini)
        {
            return;
        }

        if (!boss)
        {
            randomMini = UnityEngine.Random.Range(0, 101);
            if (randomMini < 2)
            {
                bonusMini = UnityEngine.Random.Range(0, ItemManager.countAvaiableMini);
                if (bonusMini == 6 && Player.Instance.miniShip[6].activeInHierarchy)
                {
                    return;
                }
                if (bonusMini == 7 && Player.Instance.miniShip[7].activeInHierarchy)
                {
                    return;
                }
                BonusMiniController bMini = PoolUtils.Spawn<BonusMiniController>("BonusMini", mTransform.position + Vector3.up / 2, Quaternion.identity);
                bMini.SetType(bonusMini);
                GameManager.Instance.isDropMini = true;
                GameManager.Instance.ReCheckDropMini();
            }
        }
    }

    /// <summary>
    /// Plays the special explosion and drops the lucky item just above the enemy.
    /// </summary>
    private void SpawnLucky()
    {
        PoolUtils.Spawn("ExplosionSpecial", mTransform.position, Quaternion.identity);
        ItemLuckyController bLucky = PoolUtils.Spawn<ItemLuckyController>("BonusLucky", mTransform.position + Vector3.up / 2, Quaternion.identity);
    }

    int maxRandomMiniByBoss;
    MGBossController mgBoss;
    MGBaseModule mgBossModule;
    /// <summary>
    /// Arms a boss mini-ship chance after randomMini seconds; the next damaging hit spends it.
    /// </summary>
    IEnumerator AllowMiniShipByBoss()
    {
        yield return new WaitForSeconds(randomMini);
        isAllowSpawn = true;
    }

    /// <summary>
    /// Boss version of the mini-ship drop with no random roll; it keeps the same availability
    /// checks and the isDropMini lock.
    /// </summary>
    private void SpawnMiniByBoss()
    {
        if (!boss || mgBossModule != null) return;
        if (ItemManager.countAvaiableMini == 0)
        {
            return;
        }
        if (GameManager.levelScene == 0 && GameManager.Instance.isCampaign) return;
        if (GameManager.Instance.isDropMini)
        {
            return;
        }

        bonusMini = UnityEngine.Random.Range(0, ItemManager.countAvaiableMini);
        BonusMiniController bMini = PoolUtils.Spawn<BonusMiniController>("BonusMini", mTransform.position, Quaternion.identity);
        bMini.SetType(bonusMini);
        GameManager.Instance.isDropMini = true;
        GameManager.Instance.ReCheckDropMini();
    }

    /// <summary>
    /// Overridable so boss types can replace the UbhSpaceship explosion.
    /// </summary>
    protected virtual void SpaceshipExplode()
    {
        if (spaceShip != null)
        {
            spaceShip.Explosion();
        }
    }

    /// <summary>
    /// Death check used by most damage paths: at zero hp a killable enemy rolls a quest item, a
    /// lucky item or mini-ship bonus, score, effects, booster or random drop, then BossDes or Des;
    /// an immortal one goes back to full hp.
    /// </summary>
    public void CheckDie()
    {
        if (health <= 0)
        {
            if (canDie)
            {
                SpawnQuest();
                if (isLucky)
                {
                    SpawnLucky();
                }
                else
                {
                    SpawnMiniship();
                }

                if (GameManager.Instance.endless || GameManager.Instance.isEvent || GameManager.Instance.isTournament)
                {
                    if (UIGameplay.instance.scoreController != null)
                    {
                        UIGameplay.instance.scoreController.AddPoint(pointForDie);
                    }
                }
                if (!boss && !enemyOld)
                {
                    if (ItemManager.isSpecialMode)
                    {
                        PoolUtils.Spawn("ExplosionSpecial", mTransform.position, Quaternion.identity);
                    }
                    else
                    {
                        BulletController.SpawnImpact("Explosion", mTransform.position, Quaternion.identity, ImpactType.DeadExplosion);
                    }
                }
                else if (boss || enemyOld)
                {
                    SpaceshipExplode();
                }

                if (boss && GameObject.Find("BossKill") != null)
                {
                    Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_ENEMY_DIE);
                }
                else
                {
                    Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_ENEMY_DIE);
                }

                if (ItemManager.powerUp)
                {
                    if (!GameManager.Instance.multiPlayer && !GameManager.Instance.fourPvP
                        && !GameManager.Instance.isEvent && !GameManager.Instance.bossCampaign)
                    {
                        Drop(BonusController.TYPE_POWER);
                        ItemManager.powerUp = false;
                        AchivermentManager.coutBoosterUse += 1;
                        Singleton<AchivermentManager>.Instance.UpdateData();
                        DailyQuestManager.UpdateData(1, TypeDailyQuest.OTHER, 28);
                    }
                    else
                    {
                        ItemManager.powerUp = false;
                    }
                }
                else if (ItemManager.superPower)
                {
                    if (!GameManager.Instance.multiPlayer && !GameManager.Instance.fourPvP)
                    {
                        Drop(BonusController.TYPE_SUPER);
                        ItemManager.superPower = false;
                        AchivermentManager.coutBoosterUse += 1;
                        Singleton<AchivermentManager>.Instance.UpdateData();
                        DailyQuestManager.UpdateData(1, TypeDailyQuest.OTHER, 28);
                    }
                    else
                    {
                        ItemManager.superPower = false;
                    }
                }
                else if (dropBonus)
                {
                    Drop();
                }
                if (boss)
                {
                    BossDes();
                }
                else
                {
                    Des();
                }
            }
            else
            {
                hp = maxHp;
            }
        }
    }

    /// <summary>
    /// Boss kill: counts it for achievements and the endless daily quest, shakes the camera,
    /// removes the boss and drops crystals.
    /// </summary>
    protected virtual void BossDes()
    {
        AchivermentManager.timesKillboss++;
        Singleton<AchivermentManager>.Instance.UpdateData();
        if (GameManager.Instance.endless)
        {
            DailyQuestManager.UpdateData(1, TypeDailyQuest.ENDLESS, 17);
        }
        UIGameplay.instance.mCamera.ShakeCamera();

        ObjBossDes();
        GameManager.Instance.DropCrystal();
    }

    /// <summary>
    /// Removes the boss: parentDes wins when set; otherwise it either deactivates (and may destroy
    /// after a delay) or destroys the parent or self now or later.
    /// </summary>
    protected virtual void ObjBossDes(bool disableOnly = false, float destroyDelay = 0f)
    {
        if (parentDes == null)
        {
            if (disableOnly)
            {
                if (mTransform.parent != null)
                    mTransform.parent.gameObject.SetActive(false);
                else
                    mTransform.gameObject.SetActive(false);

                // The coroutine runs on the ItemManager singleton because this object was just
                // deactivated and could no longer run coroutines.
                if (destroyDelay > 0)
                    Singleton<ItemManager>.Instance.StartCoroutine(DelayDestroy(destroyDelay));
            }
            else if (destroyDelay == 0)
            {
                InstantDestroy();
            }
            else
            {
                Singleton<ItemManager>.Instance.StartCoroutine(DelayDestroy(destroyDelay));
            }
        }
        else
        {
            if (hpBoss != null)
            {
                Destroy(hpBoss.transform.parent.gameObject);
            }
            Destroy(parentDes);
        }
    }

    IEnumerator DelayDestroy(float delay)
    {
        yield return new WaitForSeconds(delay);
        InstantDestroy();
    }

    /// <summary>
    /// Destroys the parent when there is one, taking the whole rig with it.
    /// </summary>
    void InstantDestroy()
    {
        if (mTransform.parent != null)
            Destroy(mTransform.parent.gameObject);
        else
            Destroy(mTransform.gameObject);
    }

    /// <summary>
    /// Removes a regular enemy: undoes special-attack state, updates quests, may fire the death
    /// shot, then returns to the pool; bosses return at once.
    /// </summary>
    public virtual void Des()
    {
        if (boss) return;
        if (typeEnemy == 11)
        {
            BulletController.SpawnImpact("FxEnemyBombDestroy", mTransform.position, Quaternion.identity, ImpactType.BulletImpact);
        }
        if (isFast)
        {
            DailyQuestManager.UpdateData(1, TypeDailyQuest.CAMPAIN, 6);
            // posReturn is parented back so it comes back with the pooled object.
            posReturn.SetParent(mTransform);
            posReturn.localPosition = Vector3.zero;
        }
        if (isTeleAttack)
        {
            posReturn.SetParent(mTransform);
            posReturn.localPosition = Vector3.zero;

            childrenTrans.localScale = Vector3.one;
            boxCollider.enabled = true;
        }
        if (isFlyAttack)
        {
            flyWeapon.gameObject.SetActive(false);
            posReturn.SetParent(mTransform);
            posReturn.localPosition = Vector3.zero;
            isFlyAttack = false;
        }
        // The frozen-attack enemy freezes the player when it is removed, unless the player is
        // already frozen.
        if (isFrozenAttack && !mPlayerController.isFrozen)
        {
            mPlayerController.fxBeFrozen.SetActive(true);
            mPlayerController.isFrozen = true;
            fxFrozenAtt.SetActive(false);
            mPlayerController.StartCooldownFrozen();
        }
        if (waitFastAttackCouroutine != null)
        {
            StopCoroutine(waitFastAttackCouroutine);
        }
        if (waitTeleCouroutine != null)
        {
            StopCoroutine(waitTeleCouroutine);
        }
        if (!TSingleton<GameContext>.Instance.isTutorial)
        {
            AchivermentManager.coutChickenKill++;
            Singleton<AchivermentManager>.Instance.UpdateData();

            DailyQuestManager.UpdateData(1, TypeDailyQuest.CAMPAIN, 4);
        }
        if (isShield)
        {
            DailyQuestManager.UpdateData(1, TypeDailyQuest.CAMPAIN, 6);
        }
        // Non-persistent old enemies are destroyed here and skip the rest, including the count
        // update.
        if (enemyOld && !dontDestroy)
        {
            Destroy(gameObject);
            return;
        }
        // Stops FireLoop's repeating Fire and a pending HideLuckyEnemy.
        CancelInvoke();
        if (objShield != null && objShield.activeInHierarchy)
        {
            objShield.SetActive(false);
            protectByShield = false;
        }
        if (fxFire != null && fxFire.activeInHierarchy)
        {
            fxFire.SetActive(false);
        }
        isShield = false;
        // Special mode rolls its own death-shot chance from levelSpecial: up to 3 gives 7%, 4 to 7
        // gives 8%, above that 25%.
        if (ItemManager.isSpecialMode)
        {
            if (!ItemManager.isSpecialDrone)
            {
                if (ItemManager.levelSpecial <= 3)
                {
                    maxRandomFire = 7;
                }
                else if (ItemManager.levelSpecial >= 4 && ItemManager.levelSpecial <= 7)
                {
                    maxRandomFire = 8;
                }
                else
                {
                    maxRandomFire = 25;
                }
                randomFireSpecial = UnityEngine.Random.Range(0f, 101f);
                if (randomFireSpecial <= maxRandomFire)
                {
                    distanceToPlayer = Vector3.Distance(mTransform.position, mPlayerController.transform.position);
                    if (distanceToPlayer > 3f)
                    {
                        fireSpecial.StartShotRoutine();
                        DailyQuestManager.UpdateData(1, TypeDailyQuest.CAMPAIN, 5);
                    }
                }
            }
        }
        else if (randomFireSpecial != -1)
        {
            if (randomFireSpecial <= maxRandomFire)
            {
                distanceToPlayer = Vector3.Distance(mTransform.position, mPlayerController.transform.position);
                if (distanceToPlayer > 3f)
                {
                    fireSpecial.StartShotRoutine();
                    DailyQuestManager.UpdateData(1, TypeDailyQuest.CAMPAIN, 5);
                }
            }
        }

        // Goes back to the pool, then lowers the live enemy count unless lucky.
        PoolUtils.Despawn(mTransform);
        if (!isLucky)
        {
            SpawnEnemy.count--;
        }
    }

    /// <summary>
    /// Hit feedback for regular enemies: the first child jumps to its own local position with jump
    /// power of its local y plus 0.1 over 0.2 s, and EndTake clears checkTake when it ends.
    /// </summary>
    protected virtual void TakeDmg()
    {
        checkTake = true;
        if (!boss)
        {
            mTransform.GetChild(0).DOLocalJump(mTransform.GetChild(0).localPosition, mTransform.GetChild(0).localPosition.y + 0.1f, 1, 0.2f).OnComplete(EndTake);
            if (mPlayerController.typeBull == PlayerController.TYPE_FIRE)
            {
                BulletController.SpawnImpact("EffHitBull8", mTransform.position + Vector3.up / 2, Quaternion.identity, ImpactType.BulletImpact);
            }
        }
    }

    void EndTake()
    {
        checkTake = false;
    }

    /// <summary>
    /// Spawns a bonus of a given type with no chance roll.
    /// </summary>
    void Drop(int type)
    {
        BonusController bonus = PoolUtils.Spawn<BonusController>("Bonus", mTransform.position, Quaternion.identity);
        bonus.SetType(type);
    }

    /// <summary>
    /// Random drop: skipped in boss campaign, for lucky enemies and when no bonus type is
    /// available; a scripted ship drop takes priority, then percentBonus is rolled, e.g. 30
    /// succeeds when a 0 to 99 roll is below 30.
    /// </summary>
    void Drop()
    {
        if (isLucky) return;

        if (!GameManager.Instance.bossCampaign)
        {
            int type_bonus = BonusController.GetRandomType(mPlayerController.typeBull, mPlayerController.levelBull);
            dropBonus = type_bonus != -1;
            if (dropBonus)
            {
                if (DropBonusTryShip())
                {
                    return;
                }
                var r = UnityEngine.Random.Range(0, 100);
                if (r >= percentBonus) return;
                // High-rate enemies drop a power or super bonus at even odds, subject to the bonus
                // time gate.
                if(percentBonus >= 50)
                {
                    var isSuper = UnityEngine.Random.Range(0, 100) < 50;
                    if (BonusController.IsDropBonusTimePass(isSuper ? BonusController.TYPE_SUPER : BonusController.TYPE_POWER))
                    {
                        BonusController bonus = PoolUtils.Spawn<BonusController>("Bonus", mTransform.position, Quaternion.identity);
                        if (isSuper)
                            bonus.SuperPower();
                        else bonus.SetType(BonusController.TYPE_POWER);
                    }
                    return;
                }
                // In PvP random-ship mode ship bonuses are not dropped.
                if (ItemManager.IsPVPRandomShip() && BonusController.IsShip(type_bonus))
                {
                }
                else if (BonusController.IsDropBonusTimePass(type_bonus))
                {
                    BonusController bonus = PoolUtils.Spawn<BonusController>("Bonus", mTransform.position, Quaternion.identity);
                    bonus.SetType(type_bonus);
                }
            }
        }
    }

    /// <summary>
    /// At wave 9 of levels 9, 15, 25, 35, 50, 65 and 80, the first kill with a bonus type available
    /// drops a fixed bonus type 3 to 9 and sets ItemManager.checkDrop so it happens only once until
    /// that flag is reset.
    /// </summary>
    bool DropBonusTryShip()
    {
        if (LevelManager.Instance.GetWave() == 9)
        {
            if (!ItemManager.checkDrop)
            {
                if (GameManager.levelScene == 9)
                {
                    Drop(3);
                    ItemManager.checkDrop = true;
                    return true;
                }
                else if (GameManager.levelScene == 15)
                {
                    Drop(4);
                    ItemManager.checkDrop = true;
                    return true;
                }
                else if (GameManager.levelScene == 25)
                {
                    Drop(5);
                    ItemManager.checkDrop = true;
                    return true;
                }
                else if (GameManager.levelScene == 35)
                {
                    Drop(6);
                    ItemManager.checkDrop = true;
                    return true;
                }
                else if (GameManager.levelScene == 50)
                {
                    Drop(7);
                    ItemManager.checkDrop = true;
                    return true;
                }
                else if (GameManager.levelScene == 65)
                {
                    Drop(8);
                    ItemManager.checkDrop = true;
                    return true;
                }
                else if (GameManager.levelScene == 80)
                {
                    Drop(9);
                    ItemManager.checkDrop = true;
                    return true;
                }
            }
        }
        return false;
    }

    WaitForSeconds waitHideLucky;
    /// <summary>
    /// Invoked 10 s after a lucky enemy is enabled; despawns it with a teleport effect and without
    /// changing SpawnEnemy.count.
    /// </summary>
    void HideLuckyEnemy()
    {
        PoolUtils.Spawn("FxEnemyTele", mTransform.position, Quaternion.identity);
        PoolUtils.Despawn(mTransform);
    }
}
