/*
 * Runs a multi-phase boss made of child modules, where module deaths remove shot types, advance
 * phases and finally end in a scattering explosion. Awake collects child components, sets this
 * controller as their owner, and assigns module ids and phase numbers. Start builds the per-phase
 * shot lists, spreads health across the modules, applies the stat multipliers and starts the
 * per-second and item-drop coroutines. Attack patterns are drawn without replacement from a
 * per-phase pool, which is shaped by delay counters, limit counters and temporarily disabled
 * shots. Health and damage go in and out as long arrays indexed like childModules, for multiplayer
 * sync.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Mp.Pvp;

public class MGBossController : MGBaseModule {

  #region HEADER: BOSS PARAMETERS

  [Header("[ BOSS CONTROLLER ]")]

  public int[] phaseShots = new int[3] { 1, 1, 1 };

  public bool modulesCanDie = true;

  public bool hideHealthBars;

  public static MGBossController instance;

  public MGCloaking cloak;

  public SpriteRenderer[] removeMaskOnDes;

  /// <summary>
  /// Start multiplies hp and maxHp by this factor before DistributeHealth, but only when no
  /// multiplayer or saved HP has been set.
  /// </summary>
  private float hpMult = 1.8f;

  public float expGrav;

  public float[] expTorque = new float[2] { 2f, 3f };

  public float expForce = 4f;

  public float switchShotChance = 0.25f;

  public float angryIncrAnim = 0.01f;

  public float angryIncrBullet = 0.01f;

  /// <summary>
  /// One flag per phase. ChangePhase uses it to turn on the angry speed ramp, and SetHP_BossWorld
  /// uses it to scale that phase's module hp to the current health percentage.
  /// </summary>
  public bool[] phaseAngry = new bool[3];

  /// <summary>
  /// Gates RefreshDeadFlashes. When false, modules from earlier phases keep their hit boxes and
  /// health bars.
  /// </summary>
  private bool disablePrevPhasesFlashes = true;

  #endregion

  #region UI BOSS NAME AND TIMER

  public Text txtPhaseTimer;

  #endregion

  public AudioSource asIntro;

  public AudioSource asShotSwitch;

  public AudioSource asShotSwitchBack;

  [Tooltip("Delay shot cycles before these shot got included.")]
  public MGArrayInt[] phaseShotDelay;

  [Tooltip("Shot type got excluded after a number of shots. 0 means unlimited.")]
  public MGArrayInt[] phaseShotLimit;

  public float[] phaseDuration;

  /// <summary>
  /// Remaining phase time in seconds, where -1 means no timer. Update counts it down and, once it
  /// reaches zero or below, sets it to -1 and advances the phase. For example, 30 ticks down for 30
  /// seconds and then calls ChangePhase(currentPhase + 1).
  /// </summary>
  public float curPhaseDur = -1f;

  public float curPhaseDurTotal;

  /// <summary>
  /// The shot ids still usable in each phase. Start fills it with 0 to phaseShots[i]-1, and it
  /// shrinks as modules die or limits run out.
  /// </summary>
  public List<int>[] listPhaseShots;

  /// <summary>
  /// Per phase, maps a shot id to the modules whose death disables it. The shot is dropped only
  /// when its list becomes empty.
  /// </summary>
  public Dictionary<int, List<MGBaseModule>>[] listPhaseShotModules;

  public float[] jumpRate = new float[3];

  /// <summary>
  /// Modules that can jump. Removing the last one calls DisableJumping.
  /// </summary>
  private List<MGBaseModule> jumpers;

  public Animator anim;
  public Animator[] anims;

  [HideInInspector]
  public UbhShotCtrl[] allShotCtrls;

  public int currentPhase;

  #region MODULES

  public MGBaseModule[] phase0Objs;

  public MGBaseModule[] phase1Objs;

  public MGBaseModule[] phase2Objs;

  public GameObject[] phase0OnlyObjs;

  public GameObject[] phase1OnlyObjs;

  public GameObject[] phase2OnlyObjs;

  public Dictionary<string, MGBaseModule> allModules = new Dictionary<string, MGBaseModule>();

  public List<MGBaseModule[]> phaseObjects = new List<MGBaseModule[]>();

  public List<GameObject[]> phaseOnlyObjects = new List<GameObject[]>();

  #endregion

  #region DEADS

  public GameObject[] deadExpPieces;

  public Transform explosionCenter;

  public ParticleSystem effectDeadExplosion;

  #endregion

  [HideInInspector]
  public MGBossMove mgBossMove;

  [HideInInspector]
  public MGAnimEvent animEvent;

  [HideInInspector]
  public MGSpawner[] spawners;

  public bool isJumping;

  /// <summary>
  /// The current draw pool. Drawn shots are removed, and the pool is rebuilt when it is empty.
  /// </summary>
  public List<int> phaseShotRandom;

  public bool manualMainShot;

  public List<PrefabPool> objsToPool = new List<PrefabPool>();

  [Header("STAT MULT"), Tooltip("Dynamic values that will modify maxHP, bullet speed, animation speed of each component")]
  public float healthMult = 1f;

  public float bulletSpeedMult = 1f;

  public float animSpeedMult = 1f;

  private Dictionary<UbhShotCtrl.ShotInfo, float> shotCtrlInfoADlayOri = new Dictionary<UbhShotCtrl.ShotInfo, float>();

  [SpaceAttribute]
  public bool isUsingBeam;

  /// <summary>
  /// Zero when not angry. Otherwise PerSecond raises it by angryIncrAnim every second, and it is
  /// added to animSpeedMult.
  /// </summary>
  private float curAngryRateAnim;

  /// <summary>
  /// Same as the anim rate, but added to bulletSpeedMult.
  /// </summary>
  private float curAngryRateBullet;

  /// <summary>
  /// Indexed by each module's phaseMainShot value, with one list per phase slot, so that value must
  /// be less than phaseObjects.Count.
  /// </summary>
  public List<List<MGBaseModule>> phaseMainShots = new List<List<MGBaseModule>>();

  private UbhBaseShot[] baseShots;

  /// <summary>
  /// The original values below are captured once, on the first SetAnimSpeedMult call, while they
  /// are still 0. Each later call scales from the original instead of compounding on the last
  /// result.
  /// </summary>
  private float oriAnimSpeed;

  private float oriMoveDurMult;

  private float oriJumpDur;

  private List<int> expiredPhaseShots = new List<int>();

  public int minMainShotCount = 3;

  private AudioSource[] audioSources;

  private BossMinimove miniMove;

  private float oriRotSpeed;

  private float oriNonLerp;

  /// <summary>
  /// Seconds a temporarily disabled shot waits after its enabling module dies before it returns to
  /// selection.
  /// </summary>
  private float enableShotDelay = 5f;

  /// <summary>
  /// Shot ids filtered out of every draw. ChangePhase resets it.
  /// </summary>
  public List<int> tmpDisabledShots = new List<int>();

  private UbhShotCtrl[] shotCtrls;

  private MGAnimGroup[] animGrps;

  private MGAnimFire[] animFires;

  private Dictionary<AudioSource, float> oriPitch;

  /// <summary>
  /// Set by Multi_SetBossHP or SetHP_BossWorld. When true, Start keeps the given HP instead of
  /// applying hpMult and summing module health.
  /// </summary>
  private bool isMultiHpSet;

  [HideInInspector]
  public int mainShotCount;

  private string currentShotTypeName;

  private int currentShotTypeIndex;

  /// <summary>
  /// Turning on starts both rates at one increment. Turning off sets them to zero.
  /// </summary>
  public void SetAngry(bool isOn)
  {
    curAngryRateAnim = isOn ? angryIncrAnim : 0f;
    curAngryRateBullet = isOn ? angryIncrBullet : 0f;
  }

  /// <summary>
  /// While the anim rate is positive, each tick applies the current rates and then raises them.
  /// With an increment of 0.01 and multipliers of 1, the applied values go 1.01, 1.02, 1.03 and so
  /// on. The coroutine restarts itself after each one-second wait.
  /// </summary>
  private IEnumerator PerSecond()
  {
    if (curAngryRateAnim > 0f)
    {
      SetAnimSpeedMult();
      SetBulletSpeedMult();
      curAngryRateAnim += angryIncrAnim;
      curAngryRateBullet += angryIncrBullet;
    }
    yield return new WaitForSeconds(1f);
    StartCoroutine(PerSecond());
  }

  /// <summary>
  /// Reapplies the stored health, bullet and animation multipliers. Start calls it after HP has
  /// been distributed.
  /// </summary>
  public void ApplyStatMult()
  {
    SetHPMult();
    SetBulletSpeedMult();
    SetAnimSpeedMult();
  }

  /// <summary>
  /// A mult of zero or less keeps the current healthMult. The boss hp and maxHp become the sums of
  /// the module values after each module applies the multiplier, and the spawners receive the same
  /// multiplier.
  /// </summary>
  public void SetHPMult(float mult = 0f)
  {
    if (mult > 0f)
    {
      healthMult = mult;
    }

    float maxHealth = 0f;
    float currentHealth = 0f;

    foreach (MGBaseModule module in childModules)
    {
      module.SetHealthMult(healthMult);

      maxHealth += module.maxHp;
      currentHealth += module.hp;
    }

    maxHp = maxHealth;
    hp = currentHealth;

    // Modify healthMult of spawners accordingly
    foreach (MGSpawner spawner in spawners)
    {
      spawner.healthMult = healthMult;
    }
  }

  /// <summary>
  /// A negative value keeps the current multiplier, while zero is accepted. UbhBaseShot components,
  /// including inactive ones, are cached on the first call.
  /// </summary>
  public void SetBulletSpeedMult(float spdMult = -1f)
  {
    if (spdMult >= 0f)
    {
      bulletSpeedMult = spdMult;
    }

    if (baseShots == null || baseShots.Length == 0)
    {
      baseShots = GetComponentsInChildren<UbhBaseShot>(true);
    }

    // For example, bulletSpeedMult 1.2 with an angry rate of 0.03 gives shots a multiplier of
    // 1.23.
    float mult = bulletSpeedMult + curAngryRateBullet;

    foreach (UbhBaseShot uBaseShot in baseShots)
    {
      uBaseShot.SetSpeedMult(mult);
    }
  }

  /// <summary>
  /// A value of zero or less keeps the current animSpeedMult. The combined multiplier then speeds
  /// up animators, shot delays, movement, jumps, audio pitch and mini-move rotation.
  /// </summary>
  public void SetAnimSpeedMult(float spdMult = 0f)
  {
    if (spdMult > 0f)
    {
      animSpeedMult = spdMult;
    }

    // Every animator takes the main animator's original speed times the multiplier.
    if (oriAnimSpeed == 0f)
    {
      oriAnimSpeed = anim.speed;
    }

    float mult = animSpeedMult + curAngryRateAnim;

    // Faster animation,
    foreach (Animator animator in anims)
    {
      animator.speed = oriAnimSpeed * mult;
    }

    if (shotCtrls == null || shotCtrls.Length == 0)
    {
      shotCtrls = GetComponentsInChildren<UbhShotCtrl>();
    }

    // A higher multiplier means shorter delays. A multiplier of 1 gives 1, 1.5 gives 0.5, and 2.5
    // or more clamps to 0.001.
    float shotDelayMult = Mathf.Clamp(2f - mult, 0.001f, 999f);
    foreach (UbhShotCtrl shotCtrl in allShotCtrls)
    {
      shotCtrl.shotDelayMult = shotDelayMult;
    }

    // Faster shot group
    if (animGrps == null || animGrps.Length == 0)
    {
      animGrps = GetComponentsInChildren<MGAnimGroup>();
    }

    foreach (MGAnimGroup mgAnimGrp in animGrps)
    {
      mgAnimGrp.shotDelayMult = shotDelayMult;
    }

    // Faster anim fire
    if (animFires == null || animFires.Length == 0)
    {
      animFires = GetComponentsInChildren<MGAnimFire>();
    }

    foreach (MGAnimFire mgAnimFire in animFires)
    {
      mgAnimFire.shotDelayMult = shotDelayMult;
    }

    if (bossMove == null)
    {
      bossMove = GetComponentInChildren<BossMove>(true);
    }

    if (oriMoveDurMult == 0f)
    {
      oriMoveDurMult = bossMove.moveDurMult;
    }

    // A higher multiplier means shorter moves, with a floor of 0.5. With an original of 1, a
    // multiplier of 1.2 gives 0.8 and a multiplier of 2 clamps to 0.5.
    bossMove.moveDurMult = Mathf.Clamp(1f + oriMoveDurMult - mult, 0.5f, 999f);

    if (mgBossMove == null)
    {
      mgBossMove = GetComponentInChildren<MGBossMove>(true);
    }

    // Faster jump
    if (oriJumpDur == 0f)
    {
      oriJumpDur = mgBossMove.jumpDuration;
    }

    // The jump duration follows the same factor as moves, so jumps speed up along with movement.
    mgBossMove.jumpDuration = oriJumpDur * bossMove.moveDurMult;

    // Faster audio sources
    if (audioSources == null || audioSources.Length == 0)
    {
      // On the first call, every audio source, including inactive ones, is routed to the SFX mixer
      // group and its original pitch is stored.
      audioSources = GetComponentsInChildren<AudioSource>(true);
      oriPitch = new Dictionary<AudioSource, float>();

      foreach (AudioSource audioSource in audioSources)
      {
        audioSource.outputAudioMixerGroup = SoundManager.Instance.mixerGroupSFX;
        oriPitch[audioSource] = audioSource.pitch;
      }
    }

    foreach (AudioSource audioSource in audioSources)
    {
      // Pitch scales linearly, so a multiplier of 1.1 raises a pitch of 1 to 1.1.
      audioSource.pitch = oriPitch[audioSource] * mult;
    }

    // Faster mini move
    if (miniMove == null)
    {
      miniMove = GetComponentInChildren<BossMinimove>();
    }

    // A mini move component is optional, and its speeds are scaled only when one exists.
    if (miniMove != null)
    {
      if (oriRotSpeed == 0f)
      {
        oriRotSpeed = miniMove.rotSpeed;
      }
      miniMove.rotSpeed = oriRotSpeed * mult;

      if (oriNonLerp == 0f)
      {
        oriNonLerp = miniMove.nonLerpDegPerSec;
      }
      miniMove.nonLerpDegPerSec = oriNonLerp * mult;
    }
  }

  /// <summary>
  /// The current hp becomes the max. Each module that has no fixed max and a positive share gets hp
  /// times its share, so hp 1000 with a share of 0.25 gives 250. Other modules keep their values.
  /// </summary>
  public void DistributeHealth()
  {
    Debug.Log("DISTRIBUTE HEALTH");

    maxHp = hp;

    foreach (MGBaseModule module in childModules)
    {
      if (!module.isMaxHPFixed && module.parentHealthShare > 0f)
      {
        module.maxHp = hp * module.parentHealthShare;
        module.hp = module.maxHp;

        Debug.Log(module.name + ": " + module.hp);
      }
    }
  }

  /// <summary>
  /// Apply boss data from jsonconfig for this fight
  /// </summary>
  /// <param name="config"></param>
  public void ApplyConfig(string config)
  {
    JsonData jsData = JsonMapper.ToObject(config);

    for (int i = 0; i < jsData["modules"].Count; i++)
    {
      string moduleId = jsData["modules"].GetKeyByIndex(i);
      MGBaseModule module = transform.parent.Find(moduleId).GetComponent<MGBaseModule>();

      module.parentHealthShare = jsData["modules"][moduleId]["hp"].ToFloat();
    }

    DistributeHealth();

    healthMult = jsData["hp"].ToFloat();
    animSpeedMult = jsData["anim"].ToFloat();
    bulletSpeedMult = jsData["bullet"].ToFloat();
  }

  /// <summary>
  /// Sets the total HP and distributes it, then hands each module its data by id. Each id must
  /// exist in allModules, which InitPhaseObjects builds.
  /// </summary>
  public void Multi_SetBossData(MGBossData bData)
  {
    hp = maxHp = bData.totalHP;
    DistributeHealth();

    foreach (MGModuleData module in bData.moduleDatas)
    {
      allModules[module.id].Multi_SetModuleData(module);
    }
  }

  /// <summary>
  /// currentHP is indexed like childModules, and missing trailing entries keep the distributed
  /// value. damageTaken is reset so that Multi_GetDamageTaken reports only damage taken after this
  /// call.
  /// </summary>
  public void Multi_SetBossHP(long totalHP, long[] currentHP)
  {
    hp = maxHp = totalHP;

    DistributeHealth();

    for (int i = 0; i < childModules.Length; i++)
    {
      if (currentHP.Length > i)
      {
        childModules[i].health = currentHP[i];
        childModules[i].damageTaken = 0f;
      }
    }

    isMultiHpSet = true;
  }

  public long[] Multi_GetDamageTaken()
  {
    var len = childModules.Length;
    long[] damageTaken = new long[len];
    for (int i = 0; i < len; i++)
    {
      // Fractional damage is truncated to a whole number.
      damageTaken[i] = (long)childModules[i].damageTaken;
    }

    return damageTaken;
  }

  public long[] Multi_GetBossHP()
  {
    var len = childModules.Length;
    long[] healths = new long[len];
    for (int i = 0; i < len; i++)
    {
      healths[i] = (long)childModules[i].hp;
    }

    return healths;
  }

  /// <summary>
  /// Recomputes each share as the module's hp over the sum, so 300 of 1200 gives 0.25. Boss hp and
  /// maxHp become that sum.
  /// </summary>
  public void DebugSetHealthShare()
  {
    float totalHP = 0f;
    foreach (MGBaseModule module in childModules)
    {
      totalHP += module.hp;
    }

    Debug.Log("HEALTH SHARE: TOTAL HP: " + totalHP);

    foreach (MGBaseModule module in childModules)
    {
      module.parentHealthShare = module.hp / totalHP;
      Debug.Log(module.name + ": " + module.parentHealthShare.ToString("F3"));
    }

    hp = totalHP;
    maxHp = totalHP;
  }

  /// <summary>
  /// Rebuilds the draw pool for the current phase, and shot 0 never enters it. A positive delay
  /// counter uses up this refill instead of adding the shot. Otherwise the shot is added, and its
  /// limit counter is charged. A limit of 1 lets the shot in once and then removes it.
  /// </summary>
  public void InitPhaseShotRandom()
  {
    expiredPhaseShots.Clear();

    phaseShotRandom = new List<int>();
    foreach (int shotId in listPhaseShots[currentPhase])
    {
      if (shotId == 0)
      {
        continue;
      }

      if (currentPhase < phaseShotDelay.Length && shotId < phaseShotDelay[currentPhase].array.Length && phaseShotDelay[currentPhase].array[shotId] > 0)
      {
        phaseShotDelay[currentPhase].array[shotId]--;
      }
      else
      {
        if (currentPhase < phaseShotLimit.Length && shotId < phaseShotLimit[currentPhase].array.Length && phaseShotLimit[currentPhase].array[shotId] > 0)
        {
          phaseShotLimit[currentPhase].array[shotId]--;
          if (phaseShotLimit[currentPhase].array[shotId] == 0)
          {
            expiredPhaseShots.Add(shotId);
          }
        }

        phaseShotRandom.Add(shotId);
      }
    }

    // Expired ids are removed after the loop because removing them while iterating listPhaseShots
    // would throw.
    foreach (int shotId in expiredPhaseShots)
    {
      listPhaseShots[currentPhase].Remove(shotId);
    }
  }

  /// <summary>
  /// Runs on every draw because shots can be disabled or re-enabled between draws.
  /// </summary>
  public void FilterTmpDisabledShots()
  {
    if (phaseShotRandom != null)
    {
      foreach (int disabledShotId in tmpDisabledShots)
      {
        if (phaseShotRandom.Contains(disabledShotId))
        {
          phaseShotRandom.Remove(disabledShotId);
        }
      }
    }
  }

  /// <summary>
  /// Draws a random shot without replacement, so every pooled shot is used once before the pool
  /// refills. Returns -1 when the pool is still empty after a refill and filtering.
  /// </summary>
  public int GetNextShotIndex()
  {
    int nextShotIndex = 0;

    if (phaseShotRandom == null || phaseShotRandom.Count == 0)
    {
      InitPhaseShotRandom();
    }

    FilterTmpDisabledShots();

    if (phaseShotRandom.Count == 0)
    {
      return -1;
    }

    int randomIndex = Random.Range(0, phaseShotRandom.Count);
    nextShotIndex = phaseShotRandom[randomIndex];
    phaseShotRandom.RemoveAt(randomIndex);

    return nextShotIndex;
  }

  /// <summary>
  /// The static instance points to the most recently awakened boss. Owners are wired before
  /// InitPhaseObjects, and booster drops are turned off on every shot controller.
  /// </summary>
  protected override void Awake()
  {
    base.Awake();

    instance = this;
    
    anims = GetComponentsInChildren<Animator>(true);

    if (mgBossMove == null)
    {
      mgBossMove = GetComponentInChildren<MGBossMove>(true);
    }

    if (mgBossMove != null)
    {
      mgBossMove.owner = this;

      if (mgBossMove.miniMove == null)
      {
        mgBossMove.miniMove = GetComponentInChildren<BossMinimove>();
      }
    }

    if (animEvent == null)
    {
      animEvent = GetComponentInChildren<MGAnimEvent>(true);
    }

    if (animEvent != null)
    {
      animEvent.owner = this;
    }

    spawners = GetComponentsInChildren<MGSpawner>(true);

    foreach (MGSpawner spawner in spawners)
    {
      spawner.owner = this;
    }

    allShotCtrls = GetComponentsInChildren<UbhShotCtrl>(true);
    foreach (UbhShotCtrl us in allShotCtrls)
    {
      us.dropBooster = false;
    }

    InitPhaseObjects();
  }


  /// <summary>
  /// The three phase arrays must be non-null. An empty id gets a running index across all phases,
  /// so if phase 0 has 3 modules, the first module of phase 1 gets "3". A duplicate id makes
  /// Dictionary.Add throw.
  /// </summary>
  public void InitPhaseObjects()
  {
    phaseObjects = new List<MGBaseModule[]>();
    phaseOnlyObjects = new List<GameObject[]>();

    allModules = new Dictionary<string, MGBaseModule>();

    phaseObjects.Add(phase0Objs);
    phaseObjects.Add(phase1Objs);
    phaseObjects.Add(phase2Objs);

    phaseOnlyObjects.Add(phase0OnlyObjs);
    phaseOnlyObjects.Add(phase1OnlyObjs);
    phaseOnlyObjects.Add(phase2OnlyObjs);

    // ASSIGN MODULE ID ACCORDINGLY
    int moduleIndex = 0;
    int phaseIndex = 0;
    foreach (MGBaseModule[] mBases in phaseObjects)
    {
      foreach (MGBaseModule mBase in mBases)
      {
        if (string.IsNullOrEmpty(mBase.moduleId))
        {
          mBase.moduleId = string.Empty + moduleIndex;
        }

        mBase.myPhase = phaseIndex;

        allModules.Add(mBase.moduleId, mBase);

        moduleIndex++;
      }

      phaseIndex++;
    }

    foreach (MGBaseModule module in allModules.Values)
    {
      if (module != this)
      {
        if (hideHealthBars)
        {
          module.healthBar.gameObject.SetActive(false);
        }

        // Critical modules keep their own canDie. All others follow modulesCanDie.
        if (!module.isCritical)
        {
          module.canDie = modulesCanDie;
        }
      }
    }
  }

  /// <summary>
  /// When modules cannot die, the boss is destroyed once its pooled hp reaches zero.
  /// </summary>
  public void OnModuleGetHit(MGBaseModule module)
  {
    if (!modulesCanDie && hp <= 0f)
    {
      BossDes();
    }
  }

  /// <summary>
  /// Deactivates the phase-only objects of every phase before the current one.
  /// </summary>
  public void RefreshPhaseOnlyObjects()
  {
    for (int i = 0; i < phaseOnlyObjects.Count; i++)
    {
      if (phaseOnlyObjects[i] != null && i < currentPhase)
      {
        foreach(GameObject phObj in phaseOnlyObjects[i])
        {
          if (phObj != null)
          {
            phObj.SetActive(false);
          }
        }
      }
    }
  }

  /// <summary>
  /// Turns off hit boxes and health bars of modules from earlier phases, so they can no longer be
  /// hit.
  /// </summary>
  public void RefreshDeadFlashes()
  {
    if (!disablePrevPhasesFlashes)
    {
      return;
    }

    for (int i = 0; i < phaseObjects.Count; i++)
    {
      if (phaseObjects[i] != null && i < currentPhase)
      {
        foreach (MGBaseModule module in phaseObjects[i])
        {
          if (module != null)
          {
            module.hitBox.enabled = false;
            module.healthBar.gameObject.SetActive(false);
          }
        }
      }
    }
  }



  /// <summary>
  /// The shot lists are built first and the health is distributed before ApplyStatMult. When no HP
  /// was preset, the summed module health overwrites hp and maxHp at the end.
  /// </summary>
  protected override void Start()
  {
    base.Start();

    currentPhase = 0;

    listPhaseShots = new List<int>[phaseShots.Length];
    for (int i = 0; i < phaseShots.Length; i++)
    {
      listPhaseShots[i] = new List<int>();
      // phaseShots[i] = 4 gives the ids 0, 1, 2 and 3.
      for (int j = 0; j < phaseShots[i]; j++)
      {
        listPhaseShots[i].Add(j);
      }
    }

    if (!isMultiHpSet)
    {
      hp = maxHp = hpMult * hp;
      DistributeHealth();
    }

    ApplyStatMult();

    jumpers = new List<MGBaseModule>();

    float totalHealth = 0f;
    phaseMainShots = new List<List<MGBaseModule>>();

    listPhaseShotModules = new Dictionary<int, List<MGBaseModule>>[listPhaseShots.Length];
    for (int i = 0; i < listPhaseShotModules.Length; i++)
    {
      listPhaseShotModules[i] = new Dictionary<int, List<MGBaseModule>>();
    }

    for (int i = 0; i < phaseObjects.Count; i++)
    {
      phaseMainShots.Add(new List<MGBaseModule>());
    }

    for (int i = 0; i < phaseObjects.Count; i++)
    {
      foreach (MGBaseModule module in phaseObjects[i])
      {
        module.parentBossController = this;
        totalHealth += module.health;

        if (prefabBurning != null && module.prefabBurning == null)
        {
          module.prefabBurning = prefabBurning;
        }

        if (module.isJumper)
        {
          jumpers.Add(module);
        }

        if (module.phaseMainShot >= 0)
        {
          phaseMainShots[module.phaseMainShot].Add(module);
        }

        foreach (int disabledShot in module.disableShotsOnDes)
        {
          if (!listPhaseShotModules[i].ContainsKey(disabledShot))
          {
            listPhaseShotModules[i].Add(disabledShot, new List<MGBaseModule>());
          }

          listPhaseShotModules[i][disabledShot].Add(module);
        }
      }
    }

    if (!isMultiHpSet)
    {
      health = totalHealth;
      maxHp = health;
    }

    StartCoroutine(LoopDropItem());

    InitPool();

    if (asIntro != null)
    {
      // The argument is a playback delay in samples.
      asIntro.Play(2205);
    }

    RefreshPhaseDuration();

    StartCoroutine(PerSecond());
  }

  /// <summary>
  /// When the phase has no positive duration, curPhaseDur is left as it was, so after it expires it
  /// stays at -1 and the timer stops.
  /// </summary>
  private void RefreshPhaseDuration()
  {
    if (phaseDuration.Length > currentPhase && phaseDuration[currentPhase] > 0f)
    {
      curPhaseDur = phaseDuration[currentPhase];
      curPhaseDurTotal = curPhaseDur;
    }
  }

  private void InitPool()
  {
    for (int i = 0; i < objsToPool.Count; i++)
    {
      if (objsToPool[i].prefab == null)
      {
        continue;
      }
      objsToPool[i].inspectorInstanceConstructor();

      PoolUtils.AddToPool(objsToPool[i]);
    }
  }

  public void ReleaseAllAnimOverrides()
  {
    foreach (MGBaseModule[] modules in phaseObjects)
    {
      foreach (MGBaseModule module in modules)
      {
        module.ReleaseAnimOverride();
      }
    }
  }



  public void StopAllWeapons()
  {
    UbhBaseShot[] uShots = GetComponentsInChildren<UbhBaseShot>();

    foreach (UbhBaseShot uShot in uShots)
    {
      uShot.enabled = false;
    }
  }

  public void StopAllMovements()
  {
    BossMove[] bmoves = GetComponentsInChildren<BossMove>();

    foreach (BossMove bmove in bmoves)
    {
      bmove.enabled = false;
    }

    BossMinimove[] mmoves = GetComponentsInChildren<BossMinimove>();

    foreach (BossMinimove mmove in mmoves)
    {
      mmove.enabled = false;
    }
  }

  public string currentClipName
  {
    get
    {
      if (!anim.gameObject.activeSelf)
      {
        return string.Empty;
      }

      AnimatorClipInfo[] cliparr = anim.GetCurrentAnimatorClipInfo(0);

      if (cliparr.Length > 0)
      {
        return cliparr[0].clip.name;
      }

      return string.Empty;
    }
  }

  protected override void Update()
  {
    base.Update();

    if (curPhaseDur > 0f)
    {
      curPhaseDur -= Time.deltaTime;
    }
    else if (curPhaseDur > -1f)
    {
      curPhaseDur = -1f;
      ChangePhase(currentPhase + 1);
    }

    // The timer text is shown as minutes and seconds, each zero-padded to two digits.
    if (txtPhaseTimer != null)
    {
      System.TimeSpan ts = System.TimeSpan.FromSeconds(curPhaseDur);
      txtPhaseTimer.text = ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");
    }

    long[] dmgTaken = Multi_GetDamageTaken();
    string dSent = string.Empty;
    foreach (long d in dmgTaken)
    {
      dSent += d + " ";
    }

    Debug.Log("<color=cyan>MULTI DMG TAKEN: </color>" + dSent);
  }

  /// <summary>
  /// Does nothing if the target phase does not exist or has no modules. FlyAway checks the phase
  /// being left, because currentPhase has not changed yet, and a fly-away replaces the transition.
  /// Otherwise the new modules are activated, the shot state is reset and the timer restarts.
  /// </summary>
  public void ChangePhase(int toPhase)
  {
    if (phaseObjects.Count <= toPhase || phaseObjects[toPhase].Length == 0)
    {
      return;
    }

    if (toPhase > 0)
    {
      if (FlyAway())
      {
        return;
      }
    }

    mainShotCount = 0;
    
    anim.SetInteger("phase", toPhase);

    ReleaseAllAnimOverrides();

    if (phaseObjects != null && phaseObjects.Count >= toPhase + 1 && phaseObjects[toPhase] != null)
    {
      foreach (MGBaseModule phaseModule in phaseObjects[toPhase])
      {
        phaseModule.gameObject.SetActive(true);
      }
    }

    currentPhase = toPhase;

    RefreshPhaseOnlyObjects();
    RefreshDeadFlashes();

    tmpDisabledShots = new List<int>();
    InitPhaseShotRandom();

    RefreshPhaseDuration();

    bool isAngry = phaseAngry.Length > currentPhase && phaseAngry[currentPhase];
    // SetAngry is skipped only when the new phase is angry and a ramp is already running, so the
    // ramp continues instead of restarting.
    if (!isAngry || !(curAngryRateAnim > 0f || curAngryRateBullet > 0f))
    {
      SetAngry(isAngry);
    }
  }

  public void DisableJumping()
  {
    // Clears all three jump rates.
    jumpRate = new float[3];
    isJumping = false;
  }

  private IEnumerator DelayEnableShot(int shotIndex, int phaseIndex)
  {
    yield return new WaitForSeconds(enableShotDelay);

    // The shot is re-enabled only if the phase has not changed during the wait.
    if (phaseIndex == currentPhase && tmpDisabledShots.Contains(shotIndex))
    {
      tmpDisabledShots.Remove(shotIndex);
    }
  }

  /// <summary>
  /// Clears the dead module from the jumper, main-shot and shot-module lists. A shot whose last
  /// supporting module is gone is removed, and its animations are shut off. The method may
  /// re-enable a held-back shot, play a death clip, and advance the phase once every current module
  /// is dead.
  /// </summary>
  public override void OnChildDie(MGBaseModule child)
  {
    base.OnChildDie(child);

    if (anim.HasParameter(child.name))
    {
      anim.SetBool(child.name, false);
    }

    if (child.isJumper)
    {
      if (jumpers.Contains(child))
      {
        jumpers.Remove(child);
      }

      if (jumpers.Count == 0)
      {
        DisableJumping();
      }
    }

    if (child.phaseMainShot >= 0 && phaseMainShots[child.phaseMainShot].Contains(child))
    {
      phaseMainShots[child.phaseMainShot].Remove(child);
    }

    string curClipName = currentClipName;

    foreach (int shotIndex in child.disableShotsOnDes)
    {
      if (listPhaseShotModules[currentPhase][shotIndex].Contains(child))
      {
        listPhaseShotModules[currentPhase][shotIndex].Remove(child);
      }

      if (listPhaseShots[currentPhase].Contains(shotIndex) && listPhaseShotModules[currentPhase][shotIndex].Count == 0)
      {
        listPhaseShots[currentPhase].Remove(shotIndex);

        // For example, phase 1 shot 2 gives the bool parameter "P1_S2".
        string phaseShotName = "P" + currentPhase + "_S" + shotIndex;
        if (anim.HasParameter(phaseShotName))
        {
          anim.SetBool(phaseShotName, false);
        }

        // If the dying module's shot is playing, the animator jumps to that shot's "_Out" clip
        // unless it is already in it.
        if (child.autoDesAnim && currentShotTypeIndex == shotIndex && curClipName != (currentShotTypeName + "_Out"))
        {
          anim.Play(currentShotTypeName + "_Out");
        }

        // The pool is rebuilt so that the removed shot cannot still be drawn.
        InitPhaseShotRandom();
      }
    }

    // Exclude animation when the module dies
    if (child.directAnim != null)
    {
      foreach (int animIndex in child.disableAnimStateOnDes)
      {
        // Both the shot state and its "_Fire" state are excluded, using the module's own phase
        // rather than the current one.
        animEvent.ExcludeChildAnimState(child.directAnim, "P" + child.myPhase + "_S" + animIndex);
        animEvent.ExcludeChildAnimState(child.directAnim, "P" + child.myPhase + "_S" + animIndex + "_Fire");
      }
    }

    // Re-enable the disabled shot index
    if (child.enableShotOnDes >= 0 && tmpDisabledShots.Contains(child.enableShotOnDes))
    {
      StartCoroutine(DelayEnableShot(child.enableShotOnDes, currentPhase));
    }

    if (!string.IsNullOrEmpty(child.playAnimOnDes) && curClipName != child.playAnimOnDes)
    {
      anim.Play(child.playAnimOnDes);
    }

    if (isAllPhaseChildrenDead())
    {
      ChangePhase(currentPhase + 1);
    }

    foreach (string path in child.disablePathStateOnDes)
    {
      animEvent.OnDisableAnimator(path);
    }
  }

  /// <summary>
  /// Returns true for a phase with no modules.
  /// </summary>
  public bool isAllPhaseChildrenDead()
  {
    bool allDead = true;

    foreach (MGBaseModule mga in phaseObjects[currentPhase])
    {
      if (!mga.isDead)
      {
        allDead = false;
        break;
      }
    }

    return allDead;
  }

  /// <summary>
  /// Tries the object's own SpriteRenderer first, then a child named "Sprite", then all child
  /// sprites. The child centers are chained with halfway lerps, so later sprites weigh more, and
  /// three sprites a, b, c give ((a+b)/2+c)/2. A zero result falls back to the transform position.
  /// </summary>
  public Vector3 GetCenterOfObject(GameObject go)
  {
    Vector3 result = new Vector3();

    if (go != null)
    {
      SpriteRenderer spRen = go.GetComponent<SpriteRenderer>();

      if (spRen != null)
      {
        result = spRen.bounds.center;
      }
      else
      {
        Transform child = go.transform.Find("Sprite");

        if (child != null)
        {
          spRen = child.GetComponent<SpriteRenderer>();
        }

        if (spRen != null)
        {
          result = spRen.bounds.center;
        }
        else
        {
          SpriteRenderer[] spRens = go.GetComponentsInChildren<SpriteRenderer>();

          foreach (SpriteRenderer sp in spRens)
          {
            if (result == new Vector3())
            {
              result = sp.bounds.center;
            }
            else
            {
              result = Vector3.Lerp(result, sp.bounds.center, 0.5f);
            }
          }
        }
      }
    }

    if (result == new Vector3())
    {
      result = go.transform.position;
    }

    return result;
  }

  /// <summary>
  /// Stops weapons, movement and animators. Each piece is then wrapped in a new parent at its
  /// visual center, so impulse and torque spin it around that point. Any exception is logged and
  /// shown on the debug hotkey text.
  /// </summary>
  protected override void ObjBossDes(bool disableOnly = false, float destroyDelay = 0)
  {
    try
    {
      ReleaseAllAnimOverrides();

      StopAllWeapons();

      StopAllMovements();

      foreach (Animator animator in anims)
      {
        animator.enabled = false;
      }

      if (explosionCenter == null)
      {
        explosionCenter = this.transform;
      }

      // EXPLOSION EFFECT GOES TO ABOVE PARENT
      Transform mytrans = (parentDes == null) ? mTransform.parent : parentDes.transform;

      for (int i = 0; i < deadExpPieces.Length; i++)
      {
        GameObject newParent = new GameObject();
        newParent.name = "Fragment - " + deadExpPieces[i].name;
        newParent.transform.position = GetCenterOfObject(deadExpPieces[i]);
        deadExpPieces[i].transform.SetParent(newParent.transform);
        deadExpPieces[i] = newParent;
      }

      foreach (SpriteRenderer ren in removeMaskOnDes)
      {
        ren.maskInteraction = SpriteMaskInteraction.None;
      }

      foreach (GameObject piece in deadExpPieces)
      {
        Rigidbody2D rb2 = piece.GetOrAddComponent<Rigidbody2D>();

        rb2.gravityScale = expGrav;

        // Each axis gets a magnitude between 0.5 and 1 with a random sign.
        Vector3 pieceDir = new Vector3(MGUtils.GetRandomPosOrNeg(0.5f, 1f), MGUtils.GetRandomPosOrNeg(0.5f, 1f));
        pieceDir.z += Random.Range(-20, 20);

        rb2.AddForce(pieceDir * expForce * UnityEngine.Random.Range(0.7f, 1f), ForceMode2D.Impulse);

        // The torque magnitude is drawn between expTorque[0] and expTorque[1], with a random
        // direction.
        rb2.AddTorque(Random.value > 0.5f ? Random.Range(expTorque[0], expTorque[1]) : Random.Range(-expTorque[0], -expTorque[1]), ForceMode2D.Impulse);

        // Shrinks each piece uniformly to 0.001 of its x scale over 4 seconds, which matches the
        // cleanup wait.
        DOTween.To(() => piece.transform.localScale, x => piece.transform.localScale = x, Vector3.one * piece.transform.localScale.x * 0.001f, 4f).SetEase(Ease.InQuad);
      }

      if (effectDeadExplosion != null)
      {
        effectDeadExplosion.transform.SetParent(mytrans.parent);
        effectDeadExplosion.gameObject.SetActive(true);
      }

      // Destroy explosion object after animation is completed
      GameManager.Instance.StartCoroutine(CleanUpExplosion());

      base.ObjBossDes(true, 0.01f);
    }
    catch (System.Exception e)
    {
      Debug.LogError("EXCEPTION > ObjBossDes: " + name + " :: " + e);

      if (MGDebugHotkey.instance != null) { MGDebugHotkey.instance.txtError.text = "ERROR: ObjBossDes: " + name + " :: " + e; }
    }
  }

  /// <summary>
  /// Waits the same 4 seconds as the shrink tween before destroying the fragments and the explosion
  /// effect.
  /// </summary>
  private IEnumerator CleanUpExplosion()
  {
    yield return new WaitForSeconds(4f);
    foreach (GameObject piece in deadExpPieces)
    {
      Destroy(piece);
    }

    if (effectDeadExplosion != null)
    {
      Destroy(effectDeadExplosion.gameObject);
    }
  }

  public void KillCurrentPhase(bool to1HP)
  {
    foreach (MGBaseModule module in phaseObjects[currentPhase])
    {
      module.Kill(to1HP);
    }
  }

  /// <summary>
  /// Drops once immediately and then again every dropItemLoopDelay seconds.
  /// </summary>
  private IEnumerator LoopDropItem()
  {
    DropItem();

    yield return new WaitForSeconds(dropItemLoopDelay);
    StartCoroutine(LoopDropItem());
  }

  /// <summary>
  /// Only boss-world and clan-boss fights drop items. Half the ticks roll for a power bonus, whose
  /// chance is 100 minus 10 times the player's bullet level, so level 3 gives 70%. The other half
  /// give a 51% chance of a ship bonus, whose type is the ShipType value minus one.
  /// </summary>
  public void DropItem()
  {
    if (GameManager.Instance.isBossWorld || GameManager.Instance.isClanBoss)
    {
      int randRange1 = UnityEngine.Random.Range(0, 100);
      int randRange2 = UnityEngine.Random.Range(0, 100);

      if (randRange1 < 50)
      {
        if (randRange2 < (100 - 10 * GameManager.Instance.GetLevelBullPlayer()) && BonusController.IsDropBonusTimePass(BonusController.TYPE_POWER, false))
        {
          BonusController bonus = PoolUtils.Spawn<BonusController>("Bonus", mTransform.position, Quaternion.identity);

          bonus.SetType(BonusController.TYPE_POWER);
        }
      }
      else if (randRange2 < 51)
      {
        List<int> listShipId = BonusController.GetUnlockedShips();

        RandomBonusManager bonusManager = new RandomBonusManager(listShipId);

        ShipType typeShip = bonusManager.GetRandomShip(Player.Instance.GetTypeShip() + 1);

        if (typeShip != ShipType.NoThing)
        {
          // In PVP random-ship mode, a ship that is already a bonus ship is not dropped.
          if (!ItemManager.IsPVPRandomShip() || (!BonusController.IsShip((int)typeShip - 1)))
          {
            int bonusType = (int)typeShip - 1;
            if (BonusController.IsDropBonusTimePass(bonusType, false))
            {
              BonusController bonus = PoolUtils.Spawn<BonusController>("Bonus", mTransform.position, Quaternion.identity);

              bonus.SetType(bonusType);
            }
          }
        }
      }
    }
  }

  #region PHASE SWITCHINGS

  /// <summary>
  /// A negative index draws the next shot, and a draw of -1 does nothing. The clip name is
  /// "P{phase}_S{index}" plus the postfix. The switch sound plays for every shot except 0.
  /// </summary>
  public void SwitchShotType(int typeIndex = -1, string postFix = "")
  {
    if (typeIndex < 0)
    {
      typeIndex = GetNextShotIndex();
    }

    if (typeIndex < 0)
    {
      return;
    }

    currentShotTypeIndex = typeIndex;
    currentShotTypeName = "P" + currentPhase + "_S" + typeIndex + postFix;
    anim.Play(currentShotTypeName);
    if (typeIndex > 0 && asShotSwitch != null)
    {
      asShotSwitch.Play();
    }
  }

  #endregion

  #region SHOT MULTIPLY

  public float dropItemLoopDelay = 10f;

  #endregion

  #region PHASING EVENTS

  /// <summary>
  /// Kills a running shake, snaps the target's local Y to from, and then tweens it to to.
  /// </summary>
  public void ShakeOnce(float from = 0.2f, float to = 0f, float dur = 0.09f)
  {
    if (twnShakeOnce != null && twnShakeOnce.IsPlaying())
    {
      twnShakeOnce.Kill();
    }

    shakeOnceTarget.SetLocalPositionY(from);
    twnShakeOnce = shakeOnceTarget.DOLocalMoveY(to, dur);
  }

  public Transform shakeOnceTarget;

  private DG.Tweening.Tween twnShakeOnce;

  public bool[] flyAwayPhases;

  public MGBossFlyAway objFlyAway;

  public GameObject objDialog;

  /// <summary>
  /// Depends on the phase being left. The animator is moved under a new root that is first attached
  /// under its parent, set with ZeroToParent, and then detached. The method then plays
  /// "P{phase}_FlyAway", shows the dialog, disables every Enemy component, and returns true so
  /// ChangePhase stops.
  /// </summary>
  public bool FlyAway()
  {
    if (objFlyAway != null && flyAwayPhases.Length > currentPhase && flyAwayPhases[currentPhase])
    {
      Enemy[] modules = GetComponentsInChildren<Enemy>(true);

      GameObject g = new GameObject();

      g.transform.SetParent(anim.transform.parent);

      g.transform.ZeroToParent(true, true, true);

      g.transform.parent = null;

      anim.transform.SetParent(g.transform);

      anim.Play("P" + currentPhase + "_FlyAway");

      if (objDialog != null)
      {
        objDialog.transform.parent = null;
        objDialog.SetActive(true);
      }

      foreach (var m in modules)
      {
        m.enabled = false;
      }

      return true;
    }

    return false;
  }
  #endregion

  /// <summary>
  /// Set current HP and Total HP in case loading game
  /// </summary>
  /// <param name="currentHP"></param>
  /// <param name="totalHP"></param>
  public void SetHP_BossWorld(float currentHP = -1f, float totalHP = 0f)
  {
    Debug.Log($"<color=red>SetHP_BossWorld {currentHP} {totalHP}</color>");

    if (totalHP > 0f)
    {
      maxHp = totalHP;
      isMaxHPInitted = true;
      hp = totalHP;

      float totalParentHealthShare = 0f;
      foreach (MGBaseModule module in childModules)
      {
        if (!module.isMaxHPFixed)
        {
          totalParentHealthShare += module.parentHealthShare;
        }
      }

      foreach (MGBaseModule module in childModules)
      {
        if (!module.isMaxHPFixed)
        {
          module.maxHp = (totalHP * module.parentHealthShare) / totalParentHealthShare;
          module.isMaxHPInitted = true;
          module.hp = module.maxHp;
        }
      }

      DebugSetHealthShare();
    }

    if (currentHP > -1f)
    {
      hp = currentHP;
      for (int i = 0; i < phaseAngry.Length; i++)
      {
        if (phaseObjects.Count > i && phaseAngry[i])
        {
          // Each angry phase's modules are set to the boss's health fraction, varied by ±10% and
          // clamped to [0, 1].
          float percent = currentHP / maxHp;
          foreach (MGBaseModule module in phaseObjects[i])
          {
            module.hp = module.maxHp * Mathf.Clamp(percent * Random.Range(0.9f, 1.1f), 0f, 1f);
            module.UpdateHealthBar();
            Debug.Log($">> Set M hp {module.name} {module.hp}");
          }
        }
      }
    }

    isMultiHpSet = true;
  }
}
