/*
 * Drives the player's ship in a Unity scene. It picks which ship model and mini ship are shown,
 * sizes the laser and fire visuals from the bullet level held by PlayerController, and decides
 * what an enemy hit does. Awake sets the singleton and caches PlayerController. Start then reads
 * static ItemManager and GameManager flags to choose the starting ship, show a spare-life shield
 * and apply stored power, and clears ItemManager.startShip afterwards. OnTriggerEnter2D passes a
 * hit through, in order, the spare life, endless lives, the ship 10 extra life, the tutorial
 * respawn and a full death. Several timed invulnerability windows share the safeLife flag, and
 * whichever timer clears it first ends protection for all of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using System;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Index into playerType of the ship model now shown. ChangePlayer sets it, and it is read when
    /// the skin intro or explosion plays.
    /// </summary>
    public int currentPlayerType;
    public RandomShip randomShip;
    private PlayerController playerCtrl;

    public GameObject skinEffect;
    public GameObject goldenWingsEff;
    public GameObject cooldownGolden;

    /// <summary>
    /// Pools registered with PoolUtils by InitPool during Start. Entries without a prefab are
    /// skipped.
    /// </summary>
    public List<PrefabPool> objsToPool = new List<PrefabPool>();
    public GameObject explo;

    /// <summary>
    /// Ship models, one per ship type. ChangePlayer enables only the entry at the given index, so
    /// this array is indexed by the same type value as PlayerController.typeBull.
    /// </summary>
    public GameObject[] playerType;

    public GameObject exTakeBonus;
    /// <summary>
    /// Mini ships addressed by ChangeMiniShip with a one-based type, so type 1 uses index 0.
    /// </summary>
    public GameObject[] miniShip;

    [Header("Ship5")]
    public LineRenderer[] lazeMain;
    public LineRenderer[] lazeVien;
    public GameObject[] laserSkills;

    public ParticleSystem[] psLaserMuzzle5;
    public ParticleSystem[] psLaserImpact5;
    /// <summary>
    /// Multiplies the bullet level before it feeds the ship 5 laser width and effect sizes. At
    /// level 4 the effective level is 2.4.
    /// </summary>
    public float laser5sizeMult = 0.6f;
    /// <summary>
    /// Laser components for ship 5, one per skin. SetLevelLaze picks one with the skin index.
    /// </summary>
    public TwoDLaserPack.LineBasedLaser[] lbls5;

    [Header("Ship9")]
    public Transform ship9MainFire;
    public Transform ship9HeadFire;

    public SpriteRenderer imgHeadFire1;
    public SpriteRenderer imgHeadFire2;
    public SpriteRenderer imgMainFire;

    /// <summary>
    /// Flame sprites for the fire ship, indexed by ItemManager.indexSkinSpaceship9 in
    /// SetLevelLaze9.
    /// </summary>
    public List<Sprite> sprHead;
    public List<Sprite> sprMain;

    [Header("Ship10")]
    public Ship10Controller ship10Controller;
    public LineRenderer lazeMainLeft10;
    public LineRenderer lazeMainRight10;
    public LineRenderer lazeVienLeft10;
    public LineRenderer lazeVienRight10;
    public ParticleSystem[] psLaserMuzzle10;
    public ParticleSystem[] psLaserImpact10;

    /// <summary>
    /// Set when a hit ends this ship's run. Relife clears it, and OnTriggerEnter2D ignores hits
    /// while it is set.
    /// </summary>
    public bool isDie;
    /// <summary>
    /// While true, Update counts fadeTime down. WaitHideSafe passes this flag to the safe zone, so
    /// the zone stays visible if the flag is still on when that wait ends.
    /// </summary>
    private bool fade;
    private float fadeTime = 2f;
    private static Player mInstance;

    private Transform mTransform;

    public bool canDie = true;

    void InitPool()
    {
        for (int i = 0; i < objsToPool.Count; i++)
        {
            if (objsToPool[i].prefab == null)
                continue;
            objsToPool[i].inspectorInstanceConstructor();
            PoolUtils.AddToPool(objsToPool[i]);
        }
    }

    /// <summary>
    /// Returns the instance set in Awake. While that is unset it searches the scene, and it gives
    /// null if no Player exists.
    /// </summary>
    public static Player Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(Player)) as Player;
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Local position captured in Start. The tutorial respawn puts the ship back here.
    /// </summary>
    private Vector3 savePosition;
    public GameObject safeZone;
    public GameObject safeSpaceShip8;

    /// <summary>
    /// Copied from GameManager in Start. Decides whether a hit spends an endless life instead of
    /// ending the run.
    /// </summary>
    private bool endless;

    /// <summary>
    /// Stops ActiveShield from starting again while the ship 8 shield is on cooldown.
    /// ReCheckShieldShip8 and Relife clear it.
    /// </summary>
    private bool checkActive;
    /// <summary>
    /// Shared invulnerability flag. While it is true, OnTriggerEnter2D ignores enemy bullets.
    /// </summary>
    private bool safeLife;
    public bool SafeLife => safeLife;

    /// <summary>
    /// Set from outside through ActiveShieldBomb. ChangePlayer clears it for every type but 8.
    /// While it is true, hits are ignored.
    /// </summary>
    private bool safeLifeShieldBomb;

    private Vector3 startPos;

    void Awake()
    {
        // Setting the singleton here makes Instance ready before any Start runs.
        mTransform = transform;
        mInstance = this;
        playerCtrl = PlayerController.Instance;
        startPos = mTransform.position;
        // In the tutorial, one power up and one super power are put in stock through ItemManager.
        if (TSingleton<GameContext>.Instance.isTutorial)
        {
            ItemManager.powerUp = true;
            ItemManager.numPower = 1;
            ItemManager.superPower = true;
            ItemManager.numSuper = 1;
        }
    }

    void Start()
    {
        InitPool();
        GameManager.Instance.startShip = ItemManager.startShip;
        // Cached wait for WaitHideEffWings, so golden-wings protection lasts five seconds.
        waitHideEffWings = new WaitForSeconds(5);

        // Special mode overrides the starting ship. Without a special skin or drone, every ship
        // skin index is reset to 0.
        if (ItemManager.isSpecialMode)
        {
            if (!ItemManager.isSpecialSkin && !ItemManager.isSpecialDrone)
            {
                ItemManager.indexSkinSpaceship1 = 0;
                ItemManager.indexSkinSpaceship2 = 0;
                ItemManager.indexSkinSpaceship3 = 0;
                ItemManager.indexSkinSpaceship4 = 0;
                ItemManager.indexSkinSpaceship5 = 0;
                ItemManager.indexSkinSpaceship6 = 0;
                ItemManager.indexSkinSpaceship7 = 0;
                ItemManager.indexSkinSpaceship8 = 0;
                ItemManager.indexSkinSpaceship9 = 0;
                ItemManager.indexSkinSpaceship10 = 0;
            }
            if (ItemManager.isSpecialDrone)
            {
                // Maps the drone level to a ship index. Level 1 gives ship 0, and any other level
                // L gives L + 2, so level 2 gives 4.
                ItemManager.startShip = ItemManager.levelDroneSpecial == 1 ? ItemManager.levelDroneSpecial - 1 : ItemManager.levelDroneSpecial + 2;
            }
            else
            {
                // levelSpecial is one-based, so level 3 selects ship index 2.
                ItemManager.startShip = ItemManager.levelSpecial - 1;
            }
            Debug.Log("ItemManager.startShip:" + ItemManager.startShip);
        }
        else if (GameManager.Instance.isCampaign && GameManager.levelScene == 0)
        {
            // On campaign level scene 0, a nonzero one-based shipTryNow replaces the starting
            // ship.
            if (ItemManager.shipTryNow != 0)
            {
                ItemManager.startShip = ItemManager.shipTryNow - 1;
            }
        }
        endless = GameManager.Instance.endless;
        // The starting ship is applied here only outside boss campaign, multiplayer, 4-player PvP
        // and events.
        if (!GameManager.Instance.bossCampaign && !GameManager.Instance.multiPlayer && !GameManager.Instance.fourPvP && !GameManager.Instance.isEvent)
        {
            // A starting ship other than 0 outside level scene 0 counts as a booster use for
            // achievements and daily quests.
            if (ItemManager.startShip != 0 && GameManager.levelScene != 0)
            {
                AchivermentManager.coutBoosterUse++;
                Singleton<AchivermentManager>.Instance.UpdateData();
                DailyQuestManager.UpdateData(1, TypeDailyQuest.OTHER, 28);
            }
            // The laser and fire setup inside ChangePlayer reads playerCtrl.levelBull, so it sees
            // whatever UpdateLevelBull left there.
            playerCtrl.UpdateLevelBull(ItemManager.startShip);
            ChangePlayer(ItemManager.startShip);
            if (ItemManager.startShip != 0) DailyQuestManager.UpdateData(1, TypeDailyQuest.OTHER, 31);
            ChangeMiniShip(ItemManager.miniShipTryNow);
            // Clearing startShip makes the choice one-shot, so a later scene starts from ship 0
            // unless it is set again.
            ItemManager.startShip = 0;
        }

        savePosition = mTransform.localPosition;
        // A spare life bought as an item shows the safe zone from the start. In multiplayer,
        // 4-player PvP, boss campaign and events it is discarded instead.
        if (ItemManager.life)
        {
            if (GameManager.Instance.multiPlayer || GameManager.Instance.fourPvP || GameManager.Instance.bossCampaign || GameManager.Instance.isEvent)
            {
                ItemManager.life = false;
            }
            else
            {
                Debug.Log("A");
                safeZone.SetActive(true);
                AchivermentManager.coutBoosterUse++;
                Singleton<AchivermentManager>.Instance.UpdateData();
                DailyQuestManager.UpdateData(1, TypeDailyQuest.OTHER, 28);
            }
        }
        // Stored card power raises the bullet level through LevelBullUp. Full-skill PvP passes 0
        // here and sets the super level directly further down.
        var power = DecodeData.Get(GAMESTATE.CARD_POWER, 0);
        if (ItemManager.isPvpFullSkill)
        {
            power = 0;
        }
        playerCtrl.LevelBullUp(power); 

        // The intro plays on whichever ship model is active after the choices above.
        MGShipSkinController mg = playerType[currentPlayerType].GetComponent<MGShipSkinController>();
        if (mg != null)
        {
            mg.PlayIntro();
        }

        // Starts the mini ship try-out cycle that Update runs on campaign level scene 0.
        if (GameManager.levelScene == 0 && GameManager.Instance.isCampaign)
        {
            timeDown = timeTrynowMini;
        }

        if (ItemManager.isPvpFullSkill)
        {
            PlayerController.Instance.levelBull = PlayerController.LEVEL_SUPER;
            PlayerController.Instance.levelBulletSave = 12;
        }
        // Random-ship PvP hides this player and shows the RandomShip picker. When replaying, the
        // stored random ship type is applied directly instead.
        if (ItemManager.IsPVPRandomShip())
        {
            if (!ItemManager.isReplayPvP)
            {
                gameObject.SetActive(false);
                if (randomShip != null) randomShip.gameObject.SetActive(true);
            }
            else
            {
                PlayerController.Instance.isRandomShipEnable = true;
                var controller = PlayerController.Instance;
                controller.typeBull = ItemManager.pvpRandomShip;
                ChangePlayer(controller.typeBull);
            }
           
        }
    }
    // Ham Kich Hoat Shield cho ship 8
    public void ActiveShield()
    {

        // Runs only when no cooldown is pending. It shows the shield for 4 seconds through
        // DeactiveShield and picks a cooldown of 14 to 21 whole seconds, because the integer
        // Random.Range leaves out its upper bound.
        if (checkActive == false)
        {
            Debug.Log("Shield 8 Active");
            safeSpaceShip8.SetActive(true);
            Invoke("DeactiveShield", 4f);
            cooldownShield8 = UnityEngine.Random.Range(14, 22);
            waitShowShield8 = new WaitForSeconds(cooldownShield8);
            WaitShield8 = StartCoroutine(ReCheckShieldShip8());
            checkActive = true;
            safeLife = true;
        }
    }
    //Ham Kich Hoat Shield cho ShieldBomb
    public void ActiveShieldBomb(bool safe)
    {
        safeLifeShieldBomb = safe;
    }
    //Ham Tat Shield cho ship 8
    void DeactiveShield()
    {
        safeSpaceShip8.SetActive(false);
        // This also ends the invulnerability that Invisiable starts, since Invisiable uses this
        // method as its timer.
        safeLife = false;
    }
    public void Invisiable()
    {
        // Two seconds of invulnerability without a visible shield. When it ends, the ship 8 shield
        // object is hidden as well.
        safeLife = true;
        Invoke("DeactiveShield", 2f);
    }
    // Kiem tra trang thai Active cua Sheild
    IEnumerator ReCheckShieldShip8()
    {
        // Waits for the cooldown chosen in ActiveShield, then lets the shield trigger again.
        yield return waitShowShield8;
        checkActive = false;
    }
    private float cooldownShield8;
    private WaitForSeconds waitShowShield8;
    private Coroutine WaitShield8;
    private WaitForSeconds waitHideEffWings;
    private Coroutine WaitEffWings;

    #region chet

    void Update()
    {
        // Counts down the fade window that Relife opens.
        if (fade)
        {
            fadeTime -= Time.deltaTime;
            if (fadeTime <= 0)
                fade = false;
        }

        if(GameManager.levelScene == 0 && GameManager.Instance.isCampaign)
        {
            // Every timeTrynowMini seconds (27) the try-now mini ship is applied again, which sets
            // its timeLife again.
            timeDown -= Time.deltaTime;
            if(timeDown <= 0)
            {
                ChangeMiniShip(ItemManager.miniShipTryNow);
                timeDown = timeTrynowMini;
            }
        }
    }

    /// <summary>
    /// Applies an outside ship type and bullet level, then rebuilds the visuals that depend on the
    /// level for the laser, laser-10 and fire types.
    /// </summary>
    public void SetShip(int type, int level)
    {
        Debug.LogError("SetShip type = " + type + " levelBull " + level);
        playerCtrl.typeBull = type;
        playerCtrl.levelBull = level;
        playerCtrl.levelBulletSave = level;
        ChangePlayer(playerCtrl.typeBull);
        if (playerCtrl.typeBull == PlayerController.TYPE_LASER) SetLevelLaze();
        
        if (playerCtrl.typeBull == PlayerController.TYPE_LASER10)
        {
            // STATE_GUN10_ENDLESS is set to 2 when the ship 10 extra life is spent in endless, so
            // the ship comes back in that state.
            if (PlayerPrefs.GetInt(GAMESTATE.STATE_GUN10_ENDLESS, 1) == 2)
                ship10Controller.ChangeLife();
            SetLevelLaze10();
        }
        if (playerCtrl.typeBull == PlayerController.TYPE_FIRE)
        {
            SetLevelLaze9();
        }
    }

    public int GetPower()
    {
        return playerCtrl.levelBull;
    }
    public int GetTypeShip()
    {
        // Fetches PlayerController again if this is called before Awake has cached it.
        if (playerCtrl != null)
        {
            return playerCtrl.typeBull;
        }
        else
        {
            playerCtrl = PlayerController.Instance;
            return playerCtrl.typeBull;
        }
    }
    /// <summary>
    /// Maps a ship type and skill to a sprite index. For example, type 4 with skill 2 gives 16.
    /// When twoPlayer is false every result is shifted up by one, giving 17. Unknown types stay at
    /// 0, or 1 when twoPlayer is false.
    /// </summary>
    public static int GetPvPShipImageIndex(int typeSpaceShip, int skill, bool twoPlayer)
    {
        int index = 0;
        switch (typeSpaceShip)
        {
            case 0:
                index = 0;
                if (skill == 1)
                {
                    index = 17;
                }
                else if (skill == 2)
                {
                    index = 9;
                }
                else if (skill == 3)
                {
                    index = 10;
                }
                break;
            case 1:
                index = 1;
                if (skill == 1)
                {
                    index = 11;
                }
                break;
            case 2:
                index = 2;
                if (skill == 1)
                {
                    index = 12;
                }
                break;
            case 3:
                index = 3;
                if (skill == 1)
                {
                    index = 15;
                }
                break;
            case 4:
                index = 4;
                if (skill == 1)
                {
                    index = 13;
                }
                else if (skill == 2)
                {
                    index = 16;
                }
                break;
            case 5:
                index = 5;
                break;
            case 6:
                index = 6;
                if (skill == 1)
                {
                    index = 14;
                }
                break;
            case 7:
                index = 7;
                break;
            case 8:
                index = 8;
                break;
            case 9:
                // Type 9 has no skill variants and always uses 18 before the shift.
                index = 18;
                break;
        }
        if (!twoPlayer)
        {
            index++;
        }
        return index;
    }
    public void Relife()
    {
        // Brings the ship back after a death. It resets the controller, clears the ship 8 cooldown
        // and shows the safe zone for three seconds.
        playerCtrl.SetDefaut();
        fade = true;
        checkActive = false;

        ActiveSafeZone();
        fadeTime = 3;
        // Scheduled after ActiveSafeZone, because its CancelInvoke would otherwise drop this call.
        Invoke("ReCheck", 3f);
        isDie = false;
        if (SingletonGame<PowerController>.Instance != null)
            SingletonGame<PowerController>.Instance.UpdateText();
    }

    public void ReCheck()
    {
        if (safeZone != null)
            safeZone.SetActive(false);
        else
        {
            Debug.LogError("safeZone nullllllllllllllllll");
        }
    }

    public void EndLife()
    {
        // After a spent life, the ship gets two seconds of invulnerability through Invisiable.
        Invisiable();
    }
    public void EndLife2()
    {
        if (endless)
            safeZone.SetActive(false);
        GetComponent<Collider2D>().enabled = true;
    }
    public static bool IsFirstToutorial()
    {
        // True only while the tutorial flag in PlayerPrefs is unset and the stored level is 0.
        return (PlayerPrefs.GetInt("firstTutorialPass", 0) == 0) && DecodeData.Get(GAMESTATE.LEVEL, 0) == 0;
    }

    public static void PassFirstToutorial()
    {
        // Removes the tutorial power items stocked in Awake and stores level 1 in both PlayerPrefs
        // and DecodeData, so IsFirstToutorial returns false afterwards.
        ItemManager.powerUp = false;
        ItemManager.numPower = 0;
        ItemManager.superPower = false;
        ItemManager.numSuper = 0;

        PlayerPrefs.SetInt("Level", 1);
        DecodeData.Set(GAMESTATE.LEVEL, 1);
        PlayerPrefs.SetInt("firstTutorialPass", 1);

    }
    public void MGSkin_Die()
    {
        // Plays the skin's explosion when the active model has an MGShipSkinController.
        MGShipSkinController mg = playerType[currentPlayerType].GetComponent<MGShipSkinController>();
        if (mg != null)
        {
            mg.Explode();
        }
    }

    void DieOnTutorial()
    {
        // Tutorial death: explode, hide the ship, and one second later respawn at savePosition
        // inside a safe zone.
        Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_EXPLOSE1);
        GameObject exp = (GameObject)Instantiate(explo, mTransform.position, Quaternion.identity);
        MGSkin_Die();
        gameObject.SetActive(false);
        Invoke("RealiveOnTutorial", 1f);
    }
    void RealiveOnTutorial()
    {
        mTransform.localPosition = savePosition;
        GameManager.Instance.countMove = 2;
        gameObject.SetActive(true);
        ActiveSafeZone();
    }

    void OnTriggerEnter2D(Collider2D c)
    {
        // Hits no longer count once a multiplayer or 4-player PvP match is decided.
        if (GameManager.state == GameManager.State.Lose4PvP || GameManager.state == GameManager.State.LoseMulti ||
            GameManager.state == GameManager.State.Win4Pvp || GameManager.state == GameManager.State.WinMulti) return;
        if (c.CompareTag("poison"))
        {
            // Poison halves the bullet level with integer division, so level 5 drops to 2. This
            // check runs before the protection checks below.
            playerCtrl.levelBull = playerCtrl.levelBull / 2;
            Debug.Log("Trung Poison: " + playerCtrl.levelBull);
            if (SingletonGame<PowerController>.Instance != null)
                SingletonGame<PowerController>.Instance.UpdateText();
        }

        if (c.gameObject.tag == "Ebull" || c.gameObject.tag == "ShieldEnemy")
        {
            // Any active protection, a win in progress or an already dead ship makes the hit do
            // nothing.
            if (safeLifeShieldBomb || GameManager.state == GameManager.State.WaitWin || isDie || ItemManager.isInvi || safeLife || GameManager.state == GameManager.State.Win4Pvp) return;

            // With canDie off, the hit only plays the explosion, reusing one cached object, and
            // raises the debug death counter. The ship keeps flying.
            if (!canDie)
            {
                if (objExp == null)
                {
                    objExp = (GameObject)Instantiate(explo, mTransform.position, Quaternion.identity);
                }

                MGSkin_Die();
                objExp.transform.position = mTransform.position;
                objExp.GetComponentInChildren<ParticleSystem>().Play(true);
                Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_EXPLOSE1);
                if (MGDebugHotkey.instance != null)
                {
                    if (string.IsNullOrEmpty(MGDebugHotkey.instance.txtDeaths.text))
                    {
                        MGDebugHotkey.instance.txtDeaths.text = "1";
                    }
                    else
                    {
                        MGDebugHotkey.instance.txtDeaths.text = (int.Parse(MGDebugHotkey.instance.txtDeaths.text) + 1) + string.Empty;
                    }
                }
                return;
            }

            playerCtrl.isFireSheildStart = false;

            // The spare-life item absorbs the hit first. Its zone is removed and two seconds of
            // invulnerability follow.
            if (ItemManager.life)
            {
                if (TSingleton<GameContext>.Instance.isTutorial)
                {
                    DieOnTutorial();
                    return;
                }

                safeZone.SetActive(false);
                ItemManager.life = false;
                EndLife();
                return;
            }

            GamePlayMode mode = GameManager.Instance.GetGameMode();
            if (endless)
            {
                // In endless, a hit spends a life while any remain: endlessLife, or the player's
                // life in PvP mode. Other hits fall through to the shared steps below.
                if (GameManager.Instance.endlessLife > 0 || (mode == GamePlayMode.PVP && PvPGameManager.playerData.life > 0))
                {
                    // Ship 10 has its own extra life. The first hit only switches it to its relife
                    // state and records that in PlayerPrefs, without costing an endless life.
                    if (playerCtrl.typeBull == PlayerController.TYPE_LASER10)
                    {
                        ship10Controller.DisableSkill();
                        if (!ship10Controller.isRelife)
                        {
                            PlayerPrefs.SetInt(GAMESTATE.STATE_GUN10_ENDLESS, 2);
                            ship10Controller.ChangeLife();

                            ActiveSafeZone();
                            return;
                        }

                        ship10Controller.StopSkill();
                        ship10Controller.ReStartSkill();
                    }

                    if (TSingleton<GameContext>.Instance.isTutorial)
                    {
                        DieOnTutorial();
                        return;
                    }
                    ActiveSafeZone();

                    // PvP lives are reduced and sent through the PvP flow. Other modes go through
                    // GameManager.
                    if (mode == GamePlayMode.PVP)
                    {
                        PvPGameManager.playerData.life--;
                        TSingleton<PvPGameFlowHandler>.Instance.FireGameEvent(PvPSyncDataCode.GameDataChange, PvPGameManager.playerData);
                    }
                    else
                    {
                        GameManager.Instance.LoseLife();
                        GameManager.Instance.SaveLife();
                    }
                    Instantiate(explo, mTransform.position, Quaternion.identity);
                    MGSkin_Die();
                    Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_EXPLOSE1);
                    // Losing a life drops the bullet level to about half. Level 5 gives (6 / 2) -
                    // 1 = 2, and levels 0 and 1 both give 0.
                    int i = ((playerCtrl.levelBull + 1) / 2) - 1;
                    if (i < 0) i = 0;
                    playerCtrl.DownBull(i);
                    if (playerCtrl.typeBull == PlayerController.TYPE_LASER)
                        SetLevelLaze();
                    EndLife();
                    if (SingletonGame<PowerController>.Instance != null)
                        SingletonGame<PowerController>.Instance.UpdateText();
                    // With no life left, single-player sets GameOver here, and control continues
                    // into the final death steps below.
                    if (mode == GamePlayMode.PVP)
                    {
                        if (PvPGameManager.playerData.life > 0) return;
                    }
                    else if (GameManager.Instance.endlessLife > 0) return;
                    if (!GameManager.Instance.multiPlayer && !GameManager.Instance.fourPvP) GameManager.state = GameManager.State.GameOver;
                }
            }

            // Outside endless, ship 10's extra life absorbs one hit.
            if (!endless && playerCtrl.typeBull == PlayerController.TYPE_LASER10)
            {
                ship10Controller.DisableSkill();

                if (!ship10Controller.isRelife)
                {
                    ship10Controller.ChangeLife();
                    ActiveSafeZone();
                    return;
                }
            }
            if (TSingleton<GameContext>.Instance.isTutorial)
            {
                DieOnTutorial();
                return;
            }
            // Final death: the ship is hidden and marked dead. Multiplayer modes report the death
            // to the PvP flow, and non-endless modes other than 4-player PvP end the game.
            Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_EXPLOSE1);
            GameObject exp = (GameObject)Instantiate(explo, mTransform.position, Quaternion.identity);
            MGSkin_Die();
            isDie = true;
            gameObject.SetActive(false);
            playerCtrl.BreakFrozen();
            if (GameManager.Instance.multiPlayer || GameManager.Instance.fourPvP)
            {
                TSingleton<PvPGameFlowHandler>.Instance.FireGameEvent(PvPSyncDataCode.Death, null);
            }
            if (!endless && !GameManager.Instance.fourPvP) GameManager.state = GameManager.State.GameOver;
        }
    }
    /// <summary>
    /// Explosion kept by the canDie-off path, so repeated hits reuse one object.
    /// </summary>
    GameObject objExp;
    void DieInEndless()
    {
        // Spends one PvP life with the same explosion and bullet-level halving as the endless hit
        // path, and also resizes the ship 10 laser. The ship is marked dead only when no life
        // remains.
        if (TSingleton<GameContext>.Instance.isTutorial)
        {
            DieOnTutorial();
            return;
        }
        ActiveSafeZone();
        PvPGameManager.playerData.life--;
        GameManager.Instance.SaveLife();
        Instantiate(explo, mTransform.position, Quaternion.identity);
        MGSkin_Die();
        Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_EXPLOSE1);
        int i = ((playerCtrl.levelBull + 1) / 2) - 1;
        if (i < 0) i = 0;
        playerCtrl.DownBull(i);
        if (playerCtrl.typeBull == PlayerController.TYPE_LASER)
            SetLevelLaze();
        if (playerCtrl.typeBull == PlayerController.TYPE_LASER10) SetLevelLaze10();
        EndLife();
        if (SingletonGame<PowerController>.Instance != null)
            SingletonGame<PowerController>.Instance.UpdateText();
        if (PvPGameManager.playerData.life > 0) return;
        isDie = true;
        playerCtrl.BreakFrozen();
        gameObject.SetActive(false);
    }

    public void ActiveSafeZone()
    {
        // Gives three seconds of invulnerability with the zone shown. CancelInvoke drops every
        // pending Invoke on this component, including DeactiveShield and ReCheck, so callers must
        // schedule those afterwards.
        safeLife = true;

        CancelInvoke();
        Debug.Log("Active");
        if (safeZone != null)
            safeZone.SetActive(true);
        else
        {
            Debug.LogError("safeZone nullllllllllllllllll");
        }
        // Restarting the coroutine makes each call start a fresh three-second window instead of
        // ending at the earlier timer.
        if (DeActiveSafe != null) StopCoroutine(DeActiveSafe);
        DeActiveSafe = StartCoroutine(WaitHideSafe());
    }
    Coroutine DeActiveSafe;
    IEnumerator WaitHideSafe()
    {
        yield return new WaitForSeconds(3);
        // The zone stays visible only if fade is still on.
        if (safeZone != null)
            safeZone.SetActive(fade);
        else
        {
            Debug.LogError("safeZone nullllllllllllllllll");
        }
        safeLife = false;
        Debug.Log("DeActive");
    }

    #endregion

    public bool IsDeath
    {
        get { return isDie; }
    }

    public void SpawEffectTakeBonus()
    {
        // The bonus effect is parented to the ship so it follows it.
        GameObject g = (GameObject)Instantiate(exTakeBonus, mTransform.position, Quaternion.identity);
        g.transform.parent = mTransform;
    }

    /// <summary>
    /// Sizes the ship 5 laser for the current skin from the bullet level, or from LEVEL_SUPER when
    /// sp or super is set. At level 4 with the default multiplier, lvl is 2.4 and the main width is
    /// 0.3 + 0.15 * 2.4 = 0.66, times the laser's start and end scale.
    /// </summary>
    public void SetLevelLaze(bool sp = false)
    {
        // Only the laser object for the selected ship 5 skin stays on.
        for (int k = 0; k < laserSkills.Length; k++) laserSkills[k].SetActive(false);
        laserSkills[ItemManager.indexSkinSpaceship5].SetActive(true);
        var lvl = (float)playerCtrl.levelBull;
        if (sp || playerCtrl.super) lvl = PlayerController.LEVEL_SUPER;
        lvl *= laser5sizeMult;
        var newWidthMain = 0.3f + 0.15f * lvl;
        var newWidthVien = 0.1f + 0.01f * lvl;
        if (ItemManager.indexSkinSpaceship5 == 1)
        {
            newWidthMain = 0.5f + 0.15f * lvl;
            newWidthVien = 0.2f + 0.01f * lvl;
        }
        TwoDLaserPack.LineBasedLaser lbl = null;
        // For other ship types, the laser component is looked up on the active model instead of in
        // lbls5.
        if (playerCtrl.typeBull != PlayerController.TYPE_LASER)
        {
            lbl = playerType[playerCtrl.typeBull].GetComponentInChildren<TwoDLaserPack.LineBasedLaser>();
        }
        else
        {
            lbl = lbls5[ItemManager.indexSkinSpaceship5];
        }
        var laserStartScale = 1f;
        var laserEndScale = 1f;
        if (lbl != null)
        {
            laserStartScale = lbl.laserStartScale;
            laserEndScale = lbl.laserEndScale;
        }
        lazeMain[ItemManager.indexSkinSpaceship5].startWidth = newWidthMain * laserStartScale;
        lazeMain[ItemManager.indexSkinSpaceship5].endWidth = newWidthMain * laserEndScale;
        if (playerCtrl.typeBull == PlayerController.TYPE_LASER)
        {
            psLaserMuzzle5[ItemManager.indexSkinSpaceship5].transform.localScale = Vector3.one * (1f + lvl * 0.6f);
            psLaserImpact5[ItemManager.indexSkinSpaceship5].transform.localScale = Vector3.one * (1f + lvl * 0.2f);
            if (lbl != null)
            {
                // Texture scale shrinks as the level grows, clamped to the laser's own range. At
                // lvl 2.4 it is about 0.42 before clamping.
                lbl.laserTexScale = Mathf.Clamp(1f / lvl, lbl.minLaserTexScale, lbl.maxLaserTexScale);
                
            }
        }
        // Super mode uses a fixed arc and sublist 11. Otherwise both grow with levelBull, so at
        // level 5 the arc spans -0.25 to 0.25.
        if (sp || playerCtrl.super)
        {
            lbl.ActiveSubList(11);
            lbl.SetArcY(-0.37f, 0.37f);
        }
        else if (!playerCtrl.super)
        {
            lbl.SetArcY(-0.15f - 0.02f * playerCtrl.levelBull, 0.15f + 0.02f * playerCtrl.levelBull);
            lbl.ActiveSubList(playerCtrl.levelBull);
        }
    }

    /// <summary>
    /// Sets the fire ship's flame sprites for its skin and stretches the flame by level. At level
    /// 4, dem is 0.5 + 0.075 * 4 = 0.8 and the head scale is 1.5. sp on its own forces dem to 1.4.
    /// </summary>
    public void SetLevelLaze9(bool sp = false)
    {
        imgMainFire.sprite = sprMain[ItemManager.indexSkinSpaceship9];
        imgHeadFire1.sprite = sprHead[ItemManager.indexSkinSpaceship9];
        imgHeadFire2.sprite = sprHead[ItemManager.indexSkinSpaceship9];

        int lvl = playerCtrl.levelBull;
        if (sp || playerCtrl.super) lvl = PlayerController.LEVEL_SUPER;
        float dem = 0;
        if (sp) dem = 1.4f;
        else dem = 0.5f + 0.075f * lvl;
        // Only the x scale of the main fire changes. Y and z keep their current values.
        ship9MainFire.localScale = new Vector3(dem, ship9MainFire.localScale.y, ship9MainFire.localScale.z);
        var headScale = 0.7f + dem;
        ship9HeadFire.localScale = new Vector3(headScale, headScale, headScale);
    }

    /// <summary>
    /// Sets the ship 10 laser width on both sides from the level. At level 4 the main width is 0.6
    /// + 0.1 * 4 * 0.7 = 0.88.
    /// </summary>
    public void SetLevelLaze10(bool sp = false)
    {
        for (int k = 0; k < laserSkills.Length; k++) laserSkills[k].SetActive(false);
        laserSkills[ItemManager.indexSkinSpaceship5].SetActive(true);

        int lvl = playerCtrl.levelBull;
        if (sp || playerCtrl.super) lvl = PlayerController.LEVEL_SUPER;

        var newWidthMain = 0.6f + 0.1f * lvl * 0.7f;
        var newWidthVien = 0.2f + 0.005f * lvl;
        lazeMainLeft10.startWidth = newWidthMain;
        lazeMainLeft10.endWidth = newWidthMain;
        lazeMainRight10.startWidth = newWidthMain;
        lazeMainRight10.endWidth = newWidthMain;
        var laser10 = playerType[playerCtrl.typeBull].GetComponentsInChildren<TwoDLaserPack.LineBasedLaser>();
        if (sp || playerCtrl.super)
        {
            foreach (var lbl in laser10)
            {
            }
        }
        else if (!playerCtrl.super)
        {

            foreach (var lbl in laser10)
            {
                // At level 0, 1f / 0 is positive infinity, and the clamp pulls it down to the
                // maximum texture scale.
                lbl.laserTexScale = Mathf.Clamp(1f / lvl, lbl.minLaserTexScale, lbl.maxLaserTexScale);
            }

            foreach (var psMuzzle in psLaserMuzzle10)
            {
                // The muzzle grows by 0.3 and the impact by 0.12 per level, so at level 4 they are
                // 2.2 and 1.48.
                psMuzzle.transform.localScale = Vector3.one * (1f + lvl * 0.3f);
            }
            foreach (var psImpact in psLaserImpact10)
            {
                psImpact.transform.localScale = Vector3.one * (1f + lvl * 0.12f);
            }

        }
    }

    public void ChangePlayer(int type)
    {
        // Shows only the chosen model, then runs per-type setup: index 4 gets the ship 5 laser, 9
        // the ship 10 laser, and 8 the fire visuals.
        currentPlayerType = type;
        for (int i = 0; i < playerType.Length; i++) playerType[i].SetActive(false);
        playerType[type].SetActive(true);
        if (type == 4) SetLevelLaze();
        if (type == 9) SetLevelLaze10();

        // Any type other than 8 clears the shield-bomb protection and cancels a prepared shield.
        // Type 8 instead resets isFireSheildStart.
        if (type == 8)
        {
            playerCtrl.isFireSheildStart = false;
            SetLevelLaze9();
        }
        else
        {
            ActiveShieldBomb(false);
            playerCtrl.CancelPrepareSheild();
        }
    }
    public void ChangeMiniShip(int type)
    {
        // The type is one-based and 0 leaves the mini ships unchanged. The chosen ship gets
        // posOrder 1 and a timeLife of 25 for types 7 and 8, 100000 otherwise.
        if (type == 0) return;
        for (int i = 0; i < miniShip.Length; i++) miniShip[i].SetActive(false);
        miniShip[type - 1].SetActive(true);
        miniShip[type - 1].GetComponent<MiniShipController>().posOrder = 1;
        if (type == 7 || type == 8)
        {
            miniShip[type - 1].GetComponent<MiniShipController>().timeLife = 25;
        }
        else
        {
            miniShip[type - 1].GetComponent<MiniShipController>().timeLife = 100000;
        }
    }
    public void SuperPower()
    {
        // Starts super mode from time 0 and turns on the first child of each ship child that has
        // more than three children.
        playerCtrl.super = true;
        playerCtrl.timesuper = 0;
        for (int k = 0; k < mTransform.childCount; k++)
        {
            if (mTransform.GetChild(k).childCount > 3)
                mTransform.GetChild(k).GetChild(0).gameObject.SetActive(true);
        }
        if (playerCtrl.typeBull == PlayerController.TYPE_LASER) SetLevelLaze(true);
        if (playerCtrl.typeBull == PlayerController.TYPE_LASER10) SetLevelLaze10(true);
        // Super wing 4 adds five seconds of golden-wings invulnerability, unless that effect is
        // already showing.
        if (Singleton<ItemManager>.Instance.GetSuperWingUsing() == 4)
        {
            if (!goldenWingsEff.activeInHierarchy)
                WaitEffWings = StartCoroutine(WaitHideEffWings());
        }
        else if (Singleton<ItemManager>.Instance.GetSuperWingUsing() == 5)
        {
            return;
        }
    }

    IEnumerator WaitHideEffWings()
    {
        // safeLife is set here, so a hit during the effect is ignored until the wait ends.
        goldenWingsEff.SetActive(true);
        safeLife = true;
        cooldownGolden.SetActive(true);
        yield return waitHideEffWings;
        safeLife = false;
        cooldownGolden.SetActive(false);
        goldenWingsEff.SetActive(false);
    }

    /// <summary>
    /// Countdown for the mini ship try-out cycle in Update. Start sets it to timeTrynowMini.
    /// </summary>
    private float timeDown;
    private float timeTrynowMini = 27;
}
