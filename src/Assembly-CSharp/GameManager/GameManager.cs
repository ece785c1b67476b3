/*
 * Runs one gameplay scene from start to result. Start resets per-run statics, fills the object
 * pool, then LoadLevel picks what to load from the mode flags in a fixed priority order. Update
 * polls the shared static state each frame and turns WaitWin, GameOver and the four PvP outcome
 * values into the win, revive, lose or PvP result flow, with checkDelay making each outcome fire
 * once. The outcome handlers settle rewards: campaign gold through EndGameGoldManager with the
 * x2Gold or Golden_Subscription multipliers, event coins from eventCoinPerWave, endless gold and a
 * resumable save in PlayerPrefs, and PvP bets and points.
 */
using ABIPlugins;
using DG.Tweening;
using Firebase.Analytics;
using Localization;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : PvPGameMonoBehaviour
{
    /// <summary>
    /// Cache behind configGame. It stays null when the resource is missing, so every later access
    /// tries the load again.
    /// </summary>
    private static LitJson.JsonData _configGame;

    /// <summary>
    /// Update reacts only to StartGame, WaitWin, GameOver, WinMulti, LoseMulti, Win4Pvp and
    /// Lose4PvP. The other values are assigned or compared by the handlers below.
    /// </summary>
    public enum State
    {
        GameOver = 0,
        Playing = 1,
        StartGame = 2,
        Pause = 3,
        WaitWin = 4,
        Win = 5,
        WinMulti = 6,
        LoseMulti = 7,
        DontLoadMulti = 8,
        Die = 9,
        Lose4PvP = 10,
        Win4Pvp = 11,
    }

    /// <summary>
    /// Lazy accessor. The first access parses the JSON asset at DataGeneral/Game and later accesses
    /// return the cached object.
    /// </summary>
    public static LitJson.JsonData configGame
    {
        get
        {
            if (_configGame == null)
            {
                _configGame = loadData("DataGeneral/Game");
            }
            return _configGame;
        }
    }

    /// <summary>
    /// Set in Awake, so the most recently awakened GameManager is the one other code reaches.
    /// </summary>
    public static GameManager Instance;

    /// <summary>
    /// Shared with other classes because it is static. Start sets StartGame and the next Update
    /// turns that into Playing. Outcome code moves it on to WaitWin, GameOver or a PvP value.
    /// </summary>
    public static GameManager.State state = State.Playing;

    /// <summary>
    /// Feeds every level resource path and reward formula. A value of 0 is treated as the trial
    /// level (see EndTrial), and any multiple of 4 is treated as a boss level by the reward and
    /// crystal code.
    /// </summary>
    public static int levelScene = 1;

    /// <summary>
    /// Compared against 1, 2 and 3 in CheckDropCrystal, and appended after a dash in the boss level
    /// prefab name.
    /// </summary>
    public static int difficultLevelBoss = 1;

    /// <summary>
    /// Campaign difficulty. CheckDropCrystal checks it against 0 to 2 and ShowWin casts it to
    /// LevelCaimpaign. LoadEndlessLevel forces it to 0.
    /// </summary>
    public static int difficultLevelCampaign;

    public UIGameplay uiGameplayController;

    public TrapManager trapManager;
    /// <summary>
    /// Set by Relife and cleared by each level loader. The event and lose payouts take it as a sign
    /// that goldMake already holds an earlier payout for this level.
    /// </summary>
    public static bool relifeInlevel = false;

    /// <summary>
    /// Counts game-overs in the current run. GameOver compares it with the revive limit, and
    /// endless runs store it as CountSaveMe so a resumed run keeps its count.
    /// </summary>
    public static int countSave = 0;

    public bool endless;

    public GameObject uiObj;

    public GroupLife groupLife;

    /// <summary>
    /// Seconds spent in WaitWin, measured against the 2.8 s and 4.2 s marks in Update.
    /// </summary>
    private float sec;

    /// <summary>
    /// One-shot guard for the end-of-game handlers (GameOver, Win, OutOfTime and the PvP
    /// coroutines). Relife clears it so a later death can be handled again.
    /// </summary>
    private bool checkDelay;

    public bool isWinEndless;

    /// <summary>
    /// Lives left in endless or tournament play. It is shown through groupLife and stored as
    /// SaveLife.
    /// </summary>
    public int endlessLife;

    /// <summary>
    /// Boss level recorded by GameOver when the last allowed revive happens during a campaign boss
    /// fight.
    /// </summary>
    public int dieByBossCampaign = 0;

    public bool isCampaign;

    public bool bossCampaign;

    public bool multiPlayer;

    public bool fourPvP;

    public bool pvpTeam;

    public bool bossWorld;

    public bool firstWinLevelBoss;

    public GameObject titleMulti;

    public Dictionary<string, GameObject> LevelDict = new Dictionary<string, GameObject>();
    /// <summary>
    /// Grows by Time.deltaTime every frame while checkGameOver is set. Start clears it.
    /// </summary>
    public static float timeGameOver;

    /// <summary>
    /// Gold from the latest payout. Win and lose dialogs read it, and the event and campaign lose
    /// paths subtract it from a new total after a relife.
    /// </summary>
    public static int goldMake;

    public static int goldBossMake;

    /// <summary>
    /// Set when a result dialog opens, which starts the timeGameOver clock. Relife clears it.
    /// </summary>
    private bool checkGameOver;

    public GameObject obPause;
    /// <summary>
    /// Roll in the range 0 to 99 that CheckDropCrystal compares with the drop-chance thresholds. It
    /// is drawn in Start and again after every DropCrystal call, so each drop check uses a fresh
    /// roll.
    /// </summary>
    int percentDrop = 0;
    public bool isEvent;
    public bool isBossWorld;
    public bool isClanBoss;

    public bool isTournament;
    /// <summary>
    /// Set once a tournament reward event has arrived. ShowEndLess then returns early and
    /// OnTournamentEvent will not open its dialog a second time.
    /// </summary>
    bool endEvent = false;

    public Transform hand;

    public GameObject player;

    public TimeController timeController;

    [Header("Special Mode")]
    public GameObject fxSpecialMode;

    public GameObject fxSpecialSkin;

    public bool isWinSpecialMode;

    [Header("MiniShip")]
    public int miniLeft;

    public int miniRight;

    public int replaceTurn;

    /// <summary>
    /// WaitWin moves this from 2 to 3 after 2.8 s, and EndTrial sets it to 1.
    /// </summary>
    public int countMove;

    /// <summary>
    /// Once a tournament-end dialog is showing, GameOver skips the endless dialog.
    /// </summary>
    private bool showEndTournament;

    public int startShip;

    /// <summary>
    /// ReCheckDropMini clears this after a 2 s delay.
    /// </summary>
    public bool isDropMini;

    [Header("World Boss")]
    public GameObject boss1;

    public GameObject boss2;
    [Header("Clan Boss")]
    public GameObject clanBoss;
    public MGBossController clanBossController;
    public GameObject[] levelPrefabs;
    /// <summary>
    /// Event coin table with 20 entries, indexed by levelScene - 1, so event levels run from 1 to
    /// 20. An event win pays ten times the entry: level 9 reads index 8, which is 3, for 30 coins.
    /// </summary>
    private int[] eventCoinPerWave = new int[]
    {
        1,1,1,1,
        2,2,2,2,
        3,3,3,
        4,4,4,4,
        5,5,5,5,5
    };

    /// <summary>
    /// Registers the singleton and initialises the effect manager before any Start runs.
    /// </summary>
    public virtual void Awake()
    {
        Instance = this;
        MGEffectManager.Init();
    }

    /// <summary>
    /// Loads a TextAsset from Resources and parses it with LitJson. A missing asset returns null.
    /// </summary>
    public static LitJson.JsonData loadData(string path)
    {
        TextAsset textAsset = (TextAsset)Resources.Load(path);
        if (textAsset != null)
        {
            return LitJson.JsonMapper.ToObject(textAsset.text);
        }
        return null;
    }

    /// <summary>
    /// Subscribes only in tournament mode. OnDisable removes the same handler under the same flag.
    /// </summary>
    public override void OnEnable()
    {
        if (isTournament)
        {
            TournamentHandler.Instance.OnTournamentEvent += OnTournamentEvent;
        }

        base.OnEnable();
    }

    /// <summary>
    /// Shows the endless stage-win dialog, guarded so it opens only once. The saved milestone
    /// raises the best-passed-stage record only when it is higher, and gold is paid before the
    /// dialog appears.
    /// </summary>
    public void ShowEndLessStageWin()
    {
        if (!uiGameplayController.dialogWin.activeInHierarchy)
        {
            int milestone = EndlessLevelGenerator.GetSaveMileStone;
            if (AchivermentManager.maxStagePassEndless < milestone)
            {
                AchivermentManager.maxStagePassEndless = milestone;
                Singleton<AchivermentManager>.Instance.UpdateData();
            }
            Singleton<AnalysticManager>.Instance.StateVictoryEndless(milestone);
            state = State.Win;
            RewardGoldEndless();
            uiGameplayController.dialogWin.SetActive(true);
            uiGameplayController.HideUiObj();
            uiGameplayController.bgDark.SetActive(true);
            Time.timeScale = 1f;
            checkGameOver = true;

        }
    }

    public override void OnDisable()
    {
        if (isTournament)
        {
            TournamentHandler.Instance.OnTournamentEvent -= OnTournamentEvent;
        }
        base.OnDisable();
    }
    /// <summary>
    /// Warms the pool: each prefab is spawned far off-screen at x = 1000 and despawned at once, so
    /// an instance already exists when gameplay first asks for it. Boss world and clan boss skip
    /// this, and the event list leaves out BonusQuest.
    /// </summary>
    void InitSpawn()
    {
        if (isBossWorld) return;
        if (isClanBoss) return;
        Vector3 spawnPos = new Vector3(1000, 0, 0);
        string[] preLoad = null;
        if (isEvent)
        {
            preLoad = new string[]{
            "EnemyNew",
            "BullPlayer",
            "Rock",
            "Bonus",
            "BonusMini",
            "Explosion",
            "BullEnemy",
            "EffBossHit",
            "EffHitBull8",
            "EffHitBull8Skin1",
            "EffDie",
            "EffHitBull7",
            "EffHitBull10",
            "EffHitShield",
            "BullPlayerNew2",
            "Rocket",
        "RocketMiniShip",
        "fireball",
        };
        }
        else
        {
            preLoad = new string[]{
            "EnemyNew",
            "BullPlayer",
            "Rock",
            "Bonus",
            "BonusQuest",
            "BonusMini",
            "Explosion",
            "BullEnemy",
            "EffBossHit",
            "EffHitBull8",
            "EffHitBull8Skin1",
            "EffDie",
            "EffHitBull7",
            "EffHitBull10",
            "EffHitShield",
            "BullPlayerNew2",
            "Rocket",
        "RocketMiniShip",
        "fireball",
        };
        }

        for (int i = 0; i < preLoad.Length; i++)
        {
            Transform t = PoolUtils.Spawn(preLoad[i], spawnPos, Quaternion.identity);
            PoolUtils.Despawn(t);
        }
    }

    /// <summary>
    /// Per-scene setup. The order matters: the pool is warmed and the per-run statics and drop
    /// counters are reset before LoadLevel runs last. The Player must already be in the scene
    /// because its GameObject is looked up here.
    /// </summary>
    public virtual void Start()
    {
        if (isEvent)
        {
            // Records the first play of each mode. Several modes can be flagged in the same start.
            if (PlayerPrefs.GetInt(GAMESTATE.FIRST_PLAY_EVENT, 0) == 0)
            {
                PlayerPrefs.SetInt(GAMESTATE.FIRST_PLAY_EVENT, 1);
            }
        }
        if (isBossWorld)
        {
            if (PlayerPrefs.GetInt(GAMESTATE.FIRST_PLAY_BOSSWORLD, 0) == 0)
            {
                PlayerPrefs.SetInt(GAMESTATE.FIRST_PLAY_BOSSWORLD, 1);
            }
        }
        if (isTournament)
        {
            if (PlayerPrefs.GetInt(GAMESTATE.FIRST_PLAY_TOURNAMENT, 0) == 0)
            {
                PlayerPrefs.SetInt(GAMESTATE.FIRST_PLAY_TOURNAMENT, 1);
            }
        }
        if (multiPlayer || fourPvP)
        {
            if (PlayerPrefs.GetInt(GAMESTATE.FIRST_PLAY_PVP, 0) == 0)
            {
                PlayerPrefs.SetInt(GAMESTATE.FIRST_PLAY_PVP, 1);
            }
        }

        InitSpawn();
        goldMake = 0;
        goldBossMake = 0;
        // Clears the per-ship drop counters for all MAX_SHIP ships before the run begins.
        for (int i = 0; i < BonusController.MAX_SHIP; i++)
        {
            GAMESTATE.turnDropSpaceShip[i] = 0;
        }
        CheckAvaiableMini();
        player = FindObjectOfType<Player>().gameObject;

        countSave = 0;
        CrossAdsManager.Instance.HideFloatAds();
        if (isTournament)
        {
            Singleton<AnalysticManager>.Instance.PlayMode(ModePlay.Tourmament);
        }
        checkGameOver = false;
        timeGameOver = 0f;
        ItemManager.checkDrop = false;
        ItemManager.statusFirstGame = false;
        ItemManager.isPassCampaign = false;
        // Initial crystal-drop roll for this run.
        percentDrop = UnityEngine.Random.Range(0, 100);
        // Update turns this into Playing on the next frame.
        state = State.StartGame;
        LoadLevel();
    }

    /// <summary>
    /// Shows either the special-skin effect or the special-mode effect, then instantiates the
    /// prefab named LevelSpecial followed by ItemManager.levelSpecial, for example LevelSpecial2.
    /// </summary>
    void LoadSpecialLevel()
    {
        if (ItemManager.isSpecialSkin)
        {
            fxSpecialSkin.SetActive(true);
        }
        else
        {
            fxSpecialMode.SetActive(true);
        }
        
        GameObject prefab = (GameObject)Resources.Load("LevelSpecial" + ItemManager.levelSpecial);
        Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Singleton<AnalysticManager>.Instance.PlayMode(ModePlay.SpecialMode);
    }

    /// <summary>
    /// Loads an event level such as DataEvent/Level5 when levelScene is 5. goldMake is reset so the
    /// event payout starts from zero.
    /// </summary>
    void LoadEventLevel()
    {
        relifeInlevel = false;
        goldMake = 0;
        GameObject prefab = (GameObject)Resources.Load("DataEvent/Level" + levelScene);
        Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Singleton<AnalysticManager>.Instance.PlayMode(ModePlay.Event);
    }
    /// <summary>
    /// Same flow as the event loader, but the path comes from ItemManager.levelDroneSpecial.
    /// </summary>
    void LoadDroneSpecial()
    {
        relifeInlevel = false;
        goldMake = 0;
        GameObject prefab = (GameObject)Resources.Load("DataDroneSpecial/Level" + ItemManager.levelDroneSpecial);
        Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Singleton<AnalysticManager>.Instance.PlayMode(ModePlay.Event);
    }
    /// <summary>
    /// Tries Resources first, with a name such as DataBossCampaign/LevelBoss8-2 for level 8 at
    /// difficulty 2. If that returns nothing, the same prefab name is requested from a bundle:
    /// levelboss1plus for levels up to 80, levelboss84plus above that. Instantiation then happens
    /// in the callback, so it may come later than LoadLevel.
    /// </summary>
    void LoadBossLevel()
    {
        relifeInlevel = false;
        GameObject prefab = (GameObject)Resources.Load("DataBossCampaign/LevelBoss" + levelScene + "-" + difficultLevelBoss);
        if (prefab == null)
        {
            MGLoadBundle.instance.GetPrefab(levelScene <= 80 ? "levelboss1plus" : "levelboss84plus",
                                            "LevelBoss" + levelScene + "-" + difficultLevelBoss, (go) =>
                                            {
                                                _LoadBossLevel(go);
                                            }, levelScene <= 80);
        }
        else
        {
            _LoadBossLevel(prefab);
        }
    }
    /// <summary>
    /// Shared tail of both boss loading paths: it places the prefab at the origin and reports boss
    /// mode to analytics.
    /// </summary>
    void _LoadBossLevel(GameObject prefab)
    {
        Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Singleton<AnalysticManager>.Instance.PlayMode(ModePlay.BossMode);
    }
    /// <summary>
    /// Activates the clan boss and gives it two values: the sum of the startHp long array as total
    /// HP, and the current HP.
    /// </summary>
    void LoadClanBoss()
    {
        clanBoss.SetActive(true);
        clanBossController.Multi_SetBossHP(Singleton<DungRequestBehaviour>.Instance.SumLongArray(GAMESTATE.clanBoss.startHp), GAMESTATE.clanBoss.currHp);
    }
    /// <summary>
    /// A bossType of 0 shows boss1. Any other value shows boss2.
    /// </summary>
    void LoadBossWorld()
    {
        if (GAMESTATE.bossWorld.bossType == 0)
        {
            boss1.SetActive(true);
            boss2.SetActive(false);
        }
        else
        {
            boss1.SetActive(false);
            boss2.SetActive(true);
        }
    }

    /// <summary>
    /// In the tutorial nothing is instantiated. Otherwise it loads the prefab named Level plus
    /// levelScene, falling back to the same bundles as boss levels.
    /// </summary>
    void LoadCampainLevel()
    {
        relifeInlevel = false;
        if (GameContext.Instance.isTutorial)
        {
            return;
        }
        string path = "Level" + levelScene;

        GameObject prefab = (GameObject)Resources.Load(path);
        if (prefab == null)
        {
            MGLoadBundle.instance.GetPrefab(levelScene <= 80 ? "levelboss1plus" : "levelboss84plus",
                                            path, (go) =>
                                            {
                                                _LoadCampainLevel(go);
                                            }, levelScene <= 80);
        }
        else
        {
            _LoadCampainLevel(prefab);
        }
    }
    void _LoadCampainLevel(GameObject prefab)
    {
        Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Singleton<AnalysticManager>.Instance.PlayMode(ModePlay.Camgpaign);
    }
    /// <summary>
    /// Mode priority: special mode (drone or normal), then boss campaign, then the non-endless
    /// modes (event, boss world, clan boss, campaign), then endless or tournament. When several
    /// flags are set, the earliest branch wins.
    /// </summary>
    void LoadLevel()
    {


        if (ItemManager.isSpecialMode)
        {
            if (ItemManager.isSpecialDrone)
            {
                trapManager.gameObject.SetActive(true);
                LoadDroneSpecial();
            }
            else
            {
                LoadSpecialLevel();
            }
        }
        else
            if (bossCampaign)
        {
            LoadBossLevel();
        }
        else
                if (!endless)
        {
            if (isEvent)
            {
                LoadEventLevel();
            }
            else
                    if (isBossWorld)
            {
                LoadBossWorld();
            }
            else
                        if (isClanBoss)
            {
                LoadClanBoss();
            }
            else
            {
                LoadCampainLevel();
            }
        }
        else
        {
            // A tournament always starts with 3 lives and counts a tournament join for
            // achievements and daily quests.
            if (isTournament)
            {
                AchivermentManager.timeJoinTournament++;
                Singleton<AchivermentManager>.Instance.UpdateData();
                DailyQuestManager.UpdateData(1, TypeDailyQuest.PVP, 24);
                endlessLife = 3;
            }
            else
            {
                // A SaveGameNew value of 0 means a fresh endless run. Any other value resumes the
                // lives and save count that SaveEndless stored.
                if (PlayerPrefs.GetInt("SaveGameNew") == 0)
                {
                    endlessLife = 3;
                    countSave = 0;
                }
                else
                {
                    endlessLife = PlayerPrefs.GetInt("SaveLife", 0);
                    countSave = PlayerPrefs.GetInt("CountSaveMe", 0);
                }
            }
            groupLife.UpdateLife(endlessLife);
            // The endless level starts after a 1 s delay in LoadEndlessLevel.
            base.StartCoroutine(LoadEndlessLevel(1f));
            Singleton<AnalysticManager>.Instance.PlayMode(ModePlay.EndLess);
        }
    }

    /// <summary>
    /// Counts drones 1 through MAX_DRONE for which GetMiniShip returns 1, and stores the total in
    /// ItemManager.countAvaiableMini.
    /// </summary>
    private void CheckAvaiableMini()
    {
        ItemManager.countAvaiableMini = 0;
        for (int i = 1; i <= SyncDataUtil.MAX_DRONE; i++)
        {
            if (Singleton<ItemManager>.Instance.GetMiniShip(i) == 1)
            {
                ItemManager.countAvaiableMini++;
            }
        }
    }

    /// <summary>
    /// While a UIPause object exists, this unpauses, hides the popup and calls itself again from
    /// the hide callback, so the reward logic runs only after the pause screen is gone.
    /// </summary>
    void OnTournamentEvent(EventFireState tstate)
    {
        UIPause pause = FindObjectOfType<UIPause>();
        if (pause != null)
        {
            Time.timeScale = 1f;
            ItemManager.isPause = false;
            AudioListener.volume = SoundManager.MAX_VOLUME;
            SingletonPopup<UIPause>.Instance.Hide(() => { OnTournamentEvent(tstate); });
            return;
        }

        // At StartReward the result is submitted first. A living player is hidden and gets a
        // confirm dialog that loads the Tournament scene. A dead player's save-me or endless
        // dialog is replaced by that confirm dialog.
        if (tstate == EventFireState.StartReward)
        {
            string endTournamentMesage = TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.txt_tournament_end);
            SendEndGameTournament();
            if (!Player.Instance.IsDeath)
            {
                // The endEvent check keeps a repeated event from opening a second dialog.
                if (!endEvent)
                {
                    endEvent = true;
                    PlayerController.Instance.gameObject.SetActive(false);
                    showEndTournament = true;

                    SingletonPopup<DialogConfirm>.Instance.Show(endTournamentMesage, null, () => { Singleton<WaitScene>.Instance.LoadScene("Tournament"); },
                    string.Empty);
                }
            }
            else
            {
                // If neither the save-me nor the endless dialog is active, no dialog opens here
                // and showEndTournament stays false.
                if (UIGameplay.instance.dialogSaveMe.activeInHierarchy)
                {
                    UIGameplay.instance.HideSaveMe();
                    showEndTournament = true;
                    SingletonPopup<DialogConfirm>.Instance.Show(endTournamentMesage,
                                                                null,
                                                                () => { Singleton<WaitScene>.Instance.LoadScene("Tournament"); },
                                                                string.Empty);
                }
                else
                    if (UIGameplay.instance.dialogEndless.activeInHierarchy)
                {
                    UIGameplay.instance.dialogEndless.SetActive(false);
                    showEndTournament = true;
                    SingletonPopup<DialogConfirm>.Instance.Show(endTournamentMesage,
                                                                null,
                                                                () => { Singleton<WaitScene>.Instance.LoadScene("Tournament"); },
                                                                string.Empty);
                }
            }

            // Set whichever branch ran, so ShowEndLess returns early afterwards.
            endEvent = true;
        }
    }

    /// <summary>
    /// Waits, resets the campaign difficulty, then starts endless mode. A tournament always starts
    /// fresh. Otherwise SaveGameNew decides between a fresh start and a resumed save.
    /// </summary>
    IEnumerator LoadEndlessLevel(float delay)
    {
        yield return new WaitForSeconds(delay);
        GameManager.difficultLevelCampaign = 0;
        if (isTournament)
        {
            GameManager.relifeInlevel = false;
            SingletonGame<LevelManager>.Instance.StartEndless();
        }
        else
        {
            if (PlayerPrefs.GetInt("SaveGameNew") == 0)
            {
                // A fresh run with the TYPE_LASER10 ship saved sets the gun-10 endless flag.
                if (PlayerPrefs.GetInt("SaveTypeShip", 0) == PlayerController.TYPE_LASER10)
                {
                    PlayerPrefs.SetInt(GAMESTATE.STATE_GUN10_ENDLESS, 1);
                }
                SingletonGame<LevelManager>.Instance.StartEndless();
            }
            else
            {
                // The saved state is restored before SaveGameNew is cleared. A later resume needs
                // SaveEndless to write a new save.
                UpdateSaveEndlessState();
                PlayerPrefs.SetInt("SaveGameNew", 0);
                SingletonGame<LevelManager>.Instance.StartLastEndless();
            }
        }
    }

    /// <summary>
    /// Restores the lives, the ship (only when startShip is 0), the power text and the item flags
    /// from the endless save. Each flag is only ever set to true here; a stored 0 leaves the
    /// current value as it is.
    /// </summary>
    void UpdateSaveEndlessState()
    {
        Debug.LogError("UpdateSaveEndlessState");
        if (!isTournament)
        {
            if (PlayerPrefs.GetInt("SaveGameNew") != 0)
            {
                endlessLife = PlayerPrefs.GetInt("SaveLife", 0);

                groupLife.UpdateLife(endlessLife);

                if (startShip == 0)
                    Player.Instance.SetShip(PlayerPrefs.GetInt("SaveTypeShip", 0), PlayerPrefs.GetInt("SavePower", 0));

                if (SingletonGame<PowerController>.Instance != null)
                {
                    SingletonGame<PowerController>.Instance.UpdateText();
                }

                if (PlayerPrefs.GetInt("ActiveItemBoom", 0) == 1)
                {
                    ItemManager.activeBoom = true;
                }

                if (PlayerPrefs.GetInt("ActiveItemInvi", 0) == 1)
                {
                    ItemManager.activeInvi = true;
                }

                if (PlayerPrefs.GetInt("ActiveLife", 0) == 1)
                {
                    ItemManager.life = true;
                }
            }
        }
    }
    /// <summary>
    /// Returns 1 when no Player object exists, otherwise the player's power.
    /// </summary>
    public int GetLevelBullPlayer()
    {
        if (FindObjectOfType<Player>() == null)
        {
            return 1;
        }
        return Player.Instance.GetPower();
    }
    /// <summary>
    /// Revives the player and resumes play. Endless mode continues with exactly 1 life. Clearing
    /// checkDelay and checkGameOver lets the next death run GameOver again, and relifeInlevel marks
    /// the level for the payout code.
    /// </summary>
    public void Relife()
    {
        uiGameplayController.ShowUiObj();
        uiGameplayController.PlayMusicBackground();
        state = GameManager.State.Playing;
        player.SetActive(true);

        Player.Instance.Relife();
        if (endless)
        {
            endlessLife = 1;
            groupLife.UpdateLife(endlessLife);
        }
        GameManager.relifeInlevel = true;
        UbhTimer.Instance.Resume();
        checkDelay = false;
        checkGameOver = false;

    }

    public void EndRelife()
    {

    }

    /// <summary>
    /// Writes the resumable endless save, but only when a Player exists and GetGameMode returns
    /// Endless. The highest wave is saved as the current wave minus 1, so wave 12 records 11.
    /// SaveGameNew = 1 is what makes LoadEndlessLevel resume this save.
    /// </summary>
    public void SaveEndless()
    {
        if (FindObjectOfType<Player>() == null)
        {
            return;
        }
        if (GetGameMode() == GamePlayMode.Endless)
        {
            // Active invisibility is switched off before saving.
            if (ItemManager.isInvi)
            {
                ItemManager.isInvi = false;
            }
            EndlessLevelGenerator.SaveHighestWave(SingletonGame<LevelManager>.Instance.GetWave() - 1);
            Singleton<EndlessLevelGenerator>.Instance.SaveEndless();
            PlayerPrefs.SetInt("SaveNumOfWave", SingletonGame<LevelManager>.Instance.GetNumOfWave());
            PlayerPrefs.SetInt("SavePower", Player.Instance.GetPower());
            SaveLife();
            PlayerPrefs.SetInt("SaveTypeShip", Player.Instance.GetTypeShip());

            PlayerPrefs.SetInt("SaveGameNew", 1);
            PlayerPrefs.SetInt("ActiveItemBoom", ItemManager.activeBoom ? 1 : 0);
            PlayerPrefs.SetInt("ActiveItemInvi", ItemManager.activeInvi ? 1 : 0);
            PlayerPrefs.SetInt("ActiveLife", ItemManager.life ? 1 : 0);
        }
    }

    /// <summary>
    /// Decrements with no lower bound. Callers compare the value themselves.
    /// </summary>
    public void LoseLife()
    {
        endlessLife--;
    }

    /// <summary>
    /// Checks the flags in priority order. For example, endless and isTournament both set gives
    /// Tournament, and endless with isBossWorld gives BossWorld. Endless is returned only when none
    /// of the earlier flags is set, and Campaign is the fallback.
    /// </summary>
    public GamePlayMode GetGameMode()
    {
        if (fourPvP || multiPlayer)
        {
            return GamePlayMode.PVP;
        }

        if (bossCampaign)
        {
            return GamePlayMode.BossCampaign;
        }
        if (isEvent)
        {
            return GamePlayMode.Event;
        }
        if (isTournament)
        {
            return GamePlayMode.Tournament;
        }
        if (isBossWorld)
        {
            return GamePlayMode.BossWorld;
        }
        if (isClanBoss)
        {
            return GamePlayMode.ClanBoss;
        }
        if (endless && !fourPvP && !multiPlayer && !bossCampaign && !isEvent && !isTournament)
        {
            return GamePlayMode.Endless;
        }
        return GamePlayMode.Campaign;
    }

    /// <summary>
    /// Refreshes the life display when groupLife is assigned, then stores the lives and the save
    /// count for the endless resume.
    /// </summary>
    public void SaveLife()
    {
        if (groupLife != null)
        {
            groupLife.UpdateLife(endlessLife);
        }
        PlayerPrefs.SetInt("SaveLife", endlessLife);
        PlayerPrefs.SetInt("CountSaveMe", countSave);
    }
    public void HideHand()
    {
        if(hand!=null)
        hand.gameObject.SetActive(false);
    }
    /// <summary>
    /// Polls the shared state each frame. Several checks below can run in the same frame, and each
    /// outcome handler depends on checkDelay to act only once.
    /// </summary>
    public virtual void Update()
    {
        if (checkGameOver)
        {
            timeGameOver += Time.deltaTime;
        }
        if (state == GameManager.State.StartGame)
        {
            state = GameManager.State.Playing;
        }
        // After a win: at 2.8 s countMove moves from 2 to 3. At 4.2 s the state becomes Win, the
        // win flow runs and the timer restarts at 0.
        if (state == GameManager.State.WaitWin)
        {
            this.sec += Time.deltaTime;
            if (this.sec >= 2.8f)
            {
                if (countMove == 2)
                {
                    countMove = 3;
                }
            }
            if (this.sec >= 4.2f)
            {
                state = GameManager.State.Win;
                Win();
                this.sec = 0f;
            }
        }
        // Called every frame while the state is GameOver; checkDelay makes only the first call
        // take effect.
        if (state == State.GameOver)
        {
            GameOver();
        }
        // The PvP outcomes set checkDelay before starting their result coroutine, so each
        // coroutine starts only once.
        if (state == State.WinMulti && !this.checkDelay)
        {
            this.checkDelay = true;
            base.StartCoroutine(ShowVictoryPVP2Player(2f));
        }
        if (state == State.LoseMulti && !this.checkDelay)
        {
            this.checkDelay = true;
            UbhTimer.Instance.Pause();
            base.StartCoroutine(ShowDefeatPVP2Player(2f));
        }

        if (state == State.Win4Pvp && !checkDelay)
        {
            checkDelay = true;
            UbhTimer.Instance.Pause();
            base.StartCoroutine(ShowVictoryPVP4Player(2f));
        }

        if (state == State.Lose4PvP && !checkDelay)
        {
            checkDelay = true;
            UbhTimer.Instance.Pause();
            base.StartCoroutine(ShowDefeatPvP4Player(2f));
        }
        // Boss world ends once timeController.timebonus reaches 600. OutOfTime's checkDelay guard
        // keeps the repeated calls from doing anything.
        if (isBossWorld && timeController.timebonus >= 600)
        {
            OutOfTime();
        }
    }

    /// <summary>
    /// Disables pause, then flies the player 1500 units up over 2 s with InQuad easing, and shows
    /// the out-of-time dialog when the tween completes.
    /// </summary>
    void OutOfTime()
    {
        if (!this.checkDelay)
        {
            Time.timeScale = 1f;
            this.uiGameplayController.btnPause.gameObject.SetActive(false);
            this.checkDelay = true;
            Player.Instance.transform.DOLocalMoveY(1500, 2f).SetEase(Ease.InQuad).OnComplete(ShowOutOfTime);
        }
    }

    /// <summary>
    /// Restores normal time and hides the gameplay UI before opening the dialog. The
    /// activeInHierarchy check keeps it from being shown twice.
    /// </summary>
    void ShowOutOfTime()
    {
        if (!this.uiGameplayController.dialogOutOfTime.activeInHierarchy)
        {
            Time.timeScale = 1f;
            this.uiGameplayController.HideUiObj();
            this.uiGameplayController.dialogOutOfTime.SetActive(true);
        }
    }

    /// <summary>
    /// Runs ShowWin once and hides the pause button.
    /// </summary>
    void Win()
    {
        if (!this.checkDelay)
        {
            Time.timeScale = 1f;
            this.uiGameplayController.btnPause.gameObject.SetActive(false);
            this.ShowWin();

            this.checkDelay = true;
        }
    }

    /// <summary>
    /// Campaign gold. A normal reward passes a time value of 1 and a repeat clear passes 10. Boss
    /// levels (multiples of 4) also store the boss level and compute the boss gold. x2Gold doubles
    /// both amounts; otherwise Golden_Subscription multiplies by 1.2 and truncates, so 333 becomes
    /// 399. The tutorial then overrides goldMake with 1000.
    /// </summary>
    private void RewardGold(bool secondTime = false)
    {
        EndGameGoldManager gameGoldMgr = new EndGameGoldManager();
        int time = secondTime ? 10 : 1;
        goldMake = gameGoldMgr.TotalCampainGoldReward(levelScene, difficultLevelCampaign, time, ItemManager.vip);
        if (levelScene % 4 == 0)
        {
            PlayerPrefs.SetInt("LevelBoss", levelScene);
            DecodeData.Set(GAMESTATE.LEVEL_BOSS, levelScene);
            Singleton<ItemManager>.Instance.UpdateValueBoss();
            goldBossMake = gameGoldMgr.CampainGoldBossReward(levelScene, difficultLevelCampaign, time, ItemManager.vip);
        }
        if (PlayerPrefs.GetInt("x2Gold") == 1)
        {
            goldBossMake = 2 * goldBossMake;
            goldMake = 2 * goldMake;
        }
        else if (PlayerPrefs.GetInt("Golden_Subscription") == 1)
        {
            goldBossMake = (int)((goldBossMake) * 1.2f);
            goldMake = (int)((goldMake) * 1.2f);
        }
        if (GameContext.Instance.isTutorial)
        {
            goldMake = 1000;
        }
        StartCoroutine(ShowGold(goldMake, CollectGold.Campaign));
    }

    /// <summary>
    /// Win flow. It may request push notifications, logs analytics, then either opens a
    /// special-mode result dialog or updates progress and rewards by mode and opens the win dialog.
    /// </summary>
    private void ShowWin()
    {
        Debug.Log("vao day 222222" + DecodeData.Get(GAMESTATE.LEVEL, 0));
        // Runs once: after the saved level reaches 3, PushPermission is set to 1 so the request is
        // not repeated.
        if (DecodeData.Get(GAMESTATE.LEVEL, 0) >= 3 && PlayerPrefs.GetInt("PushPermission", 0) == 0)
        {
            Debug.Log("vao day 222222");
            PlayerPrefs.SetInt("PushPermission", 1);
            Singleton<Notification>.Instance.ReciveMessage();
        }

        if (levelScene == 10 && !bossCampaign && !isEvent && !isTournament && !endless && !fourPvP && !multiPlayer && PlayerPrefs.GetInt("eventFire", 0) == 0 && !isBossWorld && !isClanBoss)
        {
            FirebaseAnalytics.LogEvent("Campaign_PassLevel_10");
        }
        // Special mode uses its own result dialogs. The regular win dialog and the rewards below
        // are skipped.
        if (ItemManager.isSpecialMode)
        {
            isWinSpecialMode = true;
            if (ItemManager.isSpecialDrone)
            {
                UIGameplay.instance.dialogSpecialDroneResult.SetActive(true);
            }
            else
            {
                UIGameplay.instance.dialogSpecialResult.SetActive(true);
            }
        }
        else
        {
            // The dialogWin check keeps a repeated call from paying twice.
            if (!this.uiGameplayController.dialogWin.activeInHierarchy)
            {
                Time.timeScale = 1f;
                this.uiGameplayController.HideUiObj();

                if (!bossCampaign)
                {
                    if (isEvent)
                    {
                        // Event levels 1 to 19 pay ten times the table entry and unlock the next
                        // level. Level 20 sets PassAll instead. After a relife, the earlier
                        // goldMake is taken off the total: level 20 pays 50, and with 20 already
                        // paid the result is 30.
                        if (GameManager.levelScene != 20)
                        {
                            goldMake = 10 * eventCoinPerWave[levelScene - 1];
                            DecodeData.Set("Level" + GAMESTATE.nameEvent, GameManager.levelScene + 1);
                        }
                        else
                        {
                            if (PlayerPrefs.GetInt("PassAll" + GAMESTATE.nameEvent, 0) == 0)
                            {
                                PlayerPrefs.SetInt("PassAll" + GAMESTATE.nameEvent, 1);
                            }
                            if (!relifeInlevel)
                            {
                                goldMake = 10 * eventCoinPerWave[levelScene - 1];
                            }
                            else
                            {
                                goldMake = 10 * eventCoinPerWave[levelScene - 1] - goldMake;
                            }
                        }
                        // Clears the consumable item flags so they do not carry into the next run.
                        ItemManager.statusFirstGame = true;
                        ItemManager.startShip = 0;
                        ItemManager.activeBoom = false;
                        ItemManager.activeInvi = false;
                        ItemManager.life = false;
                    }
                    else if (isBossWorld)
                    {
                        ItemManager.startShip = 0;
                        ItemManager.activeBoom = false;
                        ItemManager.activeInvi = false;
                        ItemManager.life = false;
                    }
                    else if (isClanBoss)
                    {
                        ItemManager.startShip = 0;
                        ItemManager.activeBoom = false;
                        ItemManager.activeInvi = false;
                        ItemManager.life = false;
                    }
                    else
                    {
                        // The first win of a boss level at a given difficulty sets a WinBoss key
                        // made from the level and difficulty, for example WinBoss81 for level 8 at
                        // difficulty 1, and raises firstWinLevelBoss.
                        if (levelScene % 4 == 0)
                        {
                            if (PlayerPrefs.GetInt("WinBoss" + levelScene + difficultLevelCampaign, 0) == 0)
                            {
                                PlayerPrefs.SetInt("WinBoss" + levelScene + difficultLevelCampaign, 1);
                                firstWinLevelBoss = true;
                            }
                        }

                        Debug.Log(DecodeData.Get(GAMESTATE.LEVEL, 1) + "level==============");
                        // First clear: the played level equals the saved progress level and is
                        // below MAX_LEVEL. The level is marked as passed with value 1, and rewards
                        // and achievements follow.
                        if (GameManager.levelScene == DecodeData.Get(GAMESTATE.LEVEL, 1) && levelScene < SyncDataUtil.MAX_LEVEL)
                        {
                            DecodeData.Set(GAMESTATE.PASS_CAMPAIGN + GameManager.levelScene, 1);
                            Singleton<AnalysticManager>.Instance.SetLevelProperties();
                            ItemManager.statusFirstGame = true;
                            RewardGold();

                            // Use for achivement
                            if (levelScene < SyncDataUtil.MAX_LEVEL
                                && !bossCampaign
                                && !GameContext.Instance.isTutorial)
                            {
                                AchivermentManager.levelPassCampaignMode++;
                                Singleton<AchivermentManager>.Instance.UpdateData();
                                if (levelScene == 10)
                                {
                                    FirebaseAnalytics.LogEvent("Campaign_WIN_LV_" + levelScene + "_" + difficultLevelCampaign, "Android:" + levelScene, (string)null);
                                }
                                Singleton<AnalysticManager>.Instance.WinCamPaign((LevelCaimpaign)difficultLevelCampaign, levelScene, PlayerController.Instance.typeBull);

                                // LevelStuck tracks the first level not yet beaten. TotalTurn
                                // counts the losses there (see ShowLose); on the first win it is
                                // reported, reset to 0, and LevelStuck moves on to the next level.
                                if (PlayerPrefs.GetInt("LevelStuck", 1) == levelScene)
                                {
                                    int turn = PlayerPrefs.GetInt("TotalTurn", 0);
                                    PlayerPrefs.SetInt("TotalTurn", 0);
                                    Singleton<AnalysticManager>.Instance.FirstTimeLevelWin(levelScene, turn);
                                    PlayerPrefs.SetInt("LevelStuck", PlayerPrefs.GetInt("LevelStuck", 1) + 1);
                                }
                                GAMESTATE.lastLoseLevel = 0;

                                Dictionary<string, object> fbEventParameters = new Dictionary<string, object>();
                                fbEventParameters["fb_content_id"] = "Campaign";
                                fbEventParameters["fb_level"] = AchivermentManager.levelPassCampaignMode;

                                SingletonGame<FBManager>.Instance.PutEventFB("fb_mobile_level_achieved", 1f, fbEventParameters);
                            }

                            ItemManager.isPassCampaign = true;

                        }
                        else
                        {
                            // Replay: when the stored value equals the difficulty played, the next
                            // difficulty is unlocked, capped at 3, with a normal reward. For
                            // example, stored 1 and played 1 stores 2. Any other case pays the
                            // repeat reward.
                            if (DecodeData.Get(GAMESTATE.PASS_CAMPAIGN + levelScene, 1) == difficultLevelCampaign)
                            {
                                int nextDifficulty = difficultLevelCampaign + 1;
                                if (nextDifficulty > 3)
                                {
                                    nextDifficulty = 3;
                                }
                                DecodeData.Set(GAMESTATE.PASS_CAMPAIGN + levelScene, nextDifficulty);
                                RewardGold();
                            }
                            else
                            {
                                RewardGold(true);
                                // The trial level goes to EndTrial and returns before the win
                                // dialog opens.
                                if (GameManager.levelScene == 0)
                                {
                                    base.StartCoroutine(EndTrial());
                                    ItemManager.startShip = 0;
                                    return;
                                }
                            }
                            if (GameManager.levelScene == 10)
                            {
                                FirebaseAnalytics.LogEvent("Campaign_WIN_LV_" + levelScene + "_" + difficultLevelCampaign, "Android:" + levelScene, (string)null);
                            }
                            Singleton<AnalysticManager>.Instance.WinCamPaign((LevelCaimpaign)difficultLevelCampaign, levelScene, PlayerController.Instance.typeBull);
                            GAMESTATE.lastLoseLevel = 0;
                        }

                        ItemManager.startShip = 0;
                        ItemManager.activeBoom = false;
                        ItemManager.activeInvi = false;
                        ItemManager.life = false;

                        // Reports the gold from this win to the daily tasks.
                        DailyTaskManager.UpdateData(goldMake, 0, 0, 0);
                    }
                }


                this.uiGameplayController.fxWin.SetActive(true);
                this.uiGameplayController.dialogWin.SetActive(true);

            }
        }
    }

    /// <summary>
    /// Credits the gold at once. The 1 s wait afterwards has nothing after it.
    /// </summary>
    IEnumerator ShowGold(int goldUp, CollectGold collectGold)
    {
        Singleton<GoldInapp>.Instance.UpdateGold(goldUp, collectGold);
        yield return new WaitForSeconds(1f);
    }
    /// <summary>
    /// After 1.5 s, restores the active skin index of ships 1 through 10 from the keys SkinActive1
    /// to SkinActive10, then loads the Upgrade scene.
    /// </summary>
    IEnumerator EndTrial()
    {
        yield return new WaitForSeconds(1.5f);
        this.countMove = 1;
        ItemManager.indexSkinSpaceship1 = PlayerPrefs.GetInt("SkinActive" + 1, 0);
        ItemManager.indexSkinSpaceship2 = PlayerPrefs.GetInt("SkinActive" + 2, 0);
        ItemManager.indexSkinSpaceship3 = PlayerPrefs.GetInt("SkinActive" + 3, 0);
        ItemManager.indexSkinSpaceship4 = PlayerPrefs.GetInt("SkinActive" + 4, 0);
        ItemManager.indexSkinSpaceship5 = PlayerPrefs.GetInt("SkinActive" + 5, 0);
        ItemManager.indexSkinSpaceship6 = PlayerPrefs.GetInt("SkinActive" + 6, 0);
        ItemManager.indexSkinSpaceship7 = PlayerPrefs.GetInt("SkinActive" + 7, 0);
        ItemManager.indexSkinSpaceship8 = PlayerPrefs.GetInt("SkinActive" + 8, 0);
        ItemManager.indexSkinSpaceship9 = PlayerPrefs.GetInt("SkinActive" + 9, 0);
        ItemManager.indexSkinSpaceship10 = PlayerPrefs.GetInt("SkinActive" + 10, 0);
        CrossAdsManager.Instance.HideFloatAds();
        Singleton<WaitScene>.Instance.LoadScene("Upgrade");
    }

    /// <summary>
    /// Plays the gold gain effect after a 0.1 s delay.
    /// </summary>
    IEnumerator GoldUp(int gold)
    {
        yield return new WaitForSeconds(0.1f);
        GoldInapp.Instance.ShowGoldUp(gold);
    }

    /// <summary>
    /// Recursive sum 1 + 2 + … + n, equal to n(n+1)/2, so 4 gives 10. Zero or a negative n gives 0,
    /// and the recursion depth equals n.
    /// </summary>
    private int GetSumDown(int n)
    {
        if (n <= 0)
            return 0;
        return GetSumDown(n - 1) + n;
    }

    /// <summary>
    /// Formats timebonus / 60 and timebonus % 60 as a minutes:seconds string, adding a leading 0
    /// when a part is below 10. The wave count is submitted only when HackChecker does not flag the
    /// result. checkUpdate becomes true either in the send callback or at once.
    /// </summary>
    private void SendEndGameTournament()
    {

        string time = "";
        time += (TimeController.Instance.timebonus / 60 < 10 ? "0" + "" + TimeController.Instance.timebonus / 60 : TimeController.Instance.timebonus / 60 + "") + ":" +
            (TimeController.Instance.timebonus % 60 < 10 ? "0" + "" + TimeController.Instance.timebonus % 60 : TimeController.Instance.timebonus % 60 + "");
        HackChecker.instance.CheckTournamentResult(SingletonGame<LevelManager>.Instance.GetWave());
        if (!HackChecker.isHacker)
        {
            TournamentHandler.Instance.SendUserMatchInfo(SingletonGame<LevelManager>.Instance.GetWave(), time, () =>
            {
                TournamentHandler.Instance.checkUpdate = true;
            });
        }
        else
        {
            TournamentHandler.Instance.checkUpdate = true;
        }
        // Keeps the best wave overall and the best wave in the current tournament.
        if (SingletonGame<LevelManager>.Instance.GetWave() > PlayerPrefs.GetInt("HighWaveTournament", 0))
        {

            PlayerPrefs.SetInt("HighWaveTournament", SingletonGame<LevelManager>.Instance.GetWave());
        }
        if (SingletonGame<LevelManager>.Instance.GetWave() > PlayerPrefs.GetInt("HighWaveCurrentTournament", 0))
        {

            PlayerPrefs.SetInt("HighWaveCurrentTournament", SingletonGame<LevelManager>.Instance.GetWave());
        }
    }
    /// <summary>
    /// Endless or tournament game-over screen. Once a tournament has ended, this returns early. A
    /// tournament sends its result unless the end event already did, while normal endless clears
    /// the resume flag, pays gold and records the best wave and the play count.
    /// </summary>
    public void ShowEndLess()
    {
        if(isTournament && endEvent)
        {
            return;
        }
        if (!this.uiGameplayController.dialogEndless.activeInHierarchy)
        {
            Time.timeScale = 1f;
            checkGameOver = true;
            // Cleared here; SendEndGameTournament sets it back to true.
            TournamentHandler.Instance.checkUpdate = false;

            if (isTournament)
            {
                if (!endEvent)
                {
                    SendEndGameTournament();
                }
                this.uiGameplayController.dialogEndless.SetActive(true);
                this.uiGameplayController.HideUiObj();
            }
            else
            {
                this.uiGameplayController.HideUiObj();

                // Ending the run clears SaveGameNew, so the next endless run starts fresh.
                PlayerPrefs.SetInt("SaveGameNew", 0);
                RewardGoldEndless();
                this.uiGameplayController.dialogEndless.SetActive(true);
                EndlessLevelGenerator.SaveHighestWave(SingletonGame<LevelManager>.Instance.GetWave() - 1);
                AchivermentManager.timesPlayEndless += 1;
                Singleton<AchivermentManager>.Instance.UpdateData();

                this.uiGameplayController.dialogEndless.SetActive(true);

            }
        }
    }

    /// <summary>
    /// Endless gold comes from the reached wave and the list of bosses passed. x2Gold doubles it,
    /// and no subscription multiplier applies here.
    /// </summary>
    private void RewardGoldEndless()
    {
        EndGameGoldManager gameGoldMgr = new EndGameGoldManager();
        ArrayList passedBosses = Singleton<EndlessLevelGenerator>.Instance.PassedBosses;
        int wave = SingletonGame<LevelManager>.Instance.GetWave();
        goldMake = gameGoldMgr.TotalEndlessGoldReward(wave, passedBosses);
        goldBossMake = gameGoldMgr.EndlessGoldBossReward(passedBosses);
        if (PlayerPrefs.GetInt("x2Gold") == 1)
        {
            goldBossMake = 2 * goldBossMake;
            goldMake = 2 * goldMake;
        }
        StartCoroutine(ShowGold(goldMake, CollectGold.Endless));
        DailyTaskManager.UpdateData(0, goldMake, 0, 0);
        Singleton<AnalysticManager>.Instance.EndLess(wave);
    }


    /// <summary>
    /// Loss flow. Special mode shows its result dialog. Otherwise a per-mode payout is made and the
    /// lose dialog opens once, guarded by dialogLose.
    /// </summary>
    public void ShowLose()
    {
        if (ItemManager.isSpecialMode)
        {
            isWinSpecialMode = false;
            if (ItemManager.isSpecialDrone)
            {
                UIGameplay.instance.dialogSpecialDroneResult.SetActive(true);
            }
            else
            {
                UIGameplay.instance.dialogSpecialResult.SetActive(true);
            }
        }
        else
        {
            if (!UIGameplay.instance.dialogLose.activeInHierarchy)
            {
                goldMake = 0;

                Time.timeScale = 1f;
                checkGameOver = true;
                UIGameplay.instance.HideUiObj();
                if (!bossCampaign)
                {
                    if (isEvent)
                    {
                        // Event loss pays wave minus 1 times the table entry, with no ×10. At wave
                        // 6 on level 5 (entry 2) that is 10.
                        if (!GameManager.relifeInlevel)
                        {
                            GameManager.goldMake = (SingletonGame<LevelManager>.Instance.GetWave() - 1) * eventCoinPerWave[levelScene - 1];
                        }
                        else
                        {
                            GameManager.goldMake = (SingletonGame<LevelManager>.Instance.GetWave() - 1) * eventCoinPerWave[levelScene - 1] - GameManager.goldMake;
                        }
                        ItemManager.statusFirstGame = true;
                        ItemManager.startShip = 0;
                        ItemManager.activeBoom = false;
                        ItemManager.activeInvi = false;
                        ItemManager.life = false;
                    }
                    else if (isBossWorld)
                    {
                        ItemManager.statusFirstGame = true;
                        ItemManager.startShip = 0;
                        ItemManager.activeBoom = false;
                        ItemManager.activeInvi = false;
                        ItemManager.life = false;
                    }
                    else if (isClanBoss)
                    {
                        ItemManager.statusFirstGame = true;
                        ItemManager.startShip = 0;
                        ItemManager.activeBoom = false;
                        ItemManager.activeInvi = false;
                        ItemManager.life = false;
                    }
                    else
                    {
                        // On a boss level, reaching wave 10 (wave 9 on level 4) unlocks that boss
                        // level if the stored boss level is lower.
                        if (GameManager.levelScene % 4 == 0)
                        {
                            if (SingletonGame<LevelManager>.Instance.GetWave() == 10 || (SingletonGame<LevelManager>.Instance.GetWave() == 9 && GameManager.levelScene == 4))
                            {
                                if (ItemManager.lvBoss < GameManager.levelScene)
                                {
                                    DecodeData.Set(GAMESTATE.LEVEL_BOSS, GameManager.levelScene);
                                    Singleton<ItemManager>.Instance.UpdateValueBoss();
                                }
                            }
                        }
                        ItemManager.powerUp = false;
                        ItemManager.superPower = false;
                        ItemManager.life = false;
                        ItemManager.startShip = 0;


                        // The trial level goes to EndTrial instead of paying gold.
                        if (GameManager.levelScene == 0)
                        {
                            StartCoroutine(EndTrial());
                            ItemManager.startShip = 0;
                            return;
                        }
                        // Pays per wave cleared: at wave 7 with 30 gold per wave that is 180, or
                        // 360 with x2Gold. After a relife, only the difference from goldMake is
                        // credited.
                        EndGameGoldManager endGameGoldManager = new EndGameGoldManager();
                        int goldPerWave = endGameGoldManager.LevelToGoldReward(levelScene, difficultLevelCampaign, 100);
                        int goldEarned = (SingletonGame<LevelManager>.Instance.GetWave() - 1) * goldPerWave;
                        if (PlayerPrefs.GetInt("x2Gold") == 1)
                        {
                            goldEarned = 2 * goldEarned;
                        }

                        if (!GameManager.relifeInlevel)
                        {
                            base.StartCoroutine(this.ShowGold(goldEarned, CollectGold.Campaign));
                        }
                        else
                        {
                            base.StartCoroutine(this.ShowGold(goldEarned - GameManager.goldMake, CollectGold.Campaign));
                        }

                        GameManager.goldMake = goldEarned;
                        if (PlayerPrefs.GetInt("Golden_Subscription") == 1)
                        {
                            GameManager.goldMake = (int)((GameManager.goldMake) * 1.2f);
                        }
                        DailyTaskManager.UpdateData(GameManager.goldMake, 0, 0, 0);
                        int wave = SingletonGame<LevelManager>.Instance.GetWave();
                        Singleton<AnalysticManager>.Instance.LoseCamPaign((LevelCaimpaign)difficultLevelCampaign, GameManager.levelScene, wave);
                        // Counts a loss toward TotalTurn only on the level currently marked as
                        // stuck.
                        int levelStuck = PlayerPrefs.GetInt("LevelStuck", 1);
                        if (levelStuck == GameManager.levelScene)
                        {
                            PlayerPrefs.SetInt("TotalTurn", PlayerPrefs.GetInt("TotalTurn", 0) + 1);
                        }
                        // Remembers the level just lost; a campaign win resets this to 0.
                        GAMESTATE.lastLoseLevel = levelScene;
                    }
                }
                this.uiGameplayController.fxLose.SetActive(true);
                UIGameplay.instance.dialogLose.SetActive(true);
            }
        }
    }

    /// <summary>
    /// countSave is incremented before the check. The revive limit is 2, 3 from VIP 5 and 4 from
    /// VIP 12, plus 1 during a campaign boss fight. A revive is offered while countSave is within
    /// the limit, except on the trial level, in boss world and in clan boss. After that the endless
    /// or lose screen opens.
    /// </summary>
    void GameOver()
    {
        if (!checkDelay)
        {
            Time.timeScale = 1f;
            UbhTimer.Instance.Pause();
            int maxSaves = 0;
            countSave++;
            if (ItemManager.vip >= 12)
                maxSaves = 4;
            else if (ItemManager.vip >= 5)
                maxSaves = 3;
            else
                maxSaves = 2;
            if (isCampaign && Singleton<NameBossView>.Instance.levelBossNow != 0)
                maxSaves++;
            if (countSave <= maxSaves && levelScene != 0 && !isBossWorld && !isClanBoss)
            {
                // On the last allowed revive during a campaign boss fight, the boss level is
                // recorded and isShowReviveBoss is set, so this happens once.
                if (!uiGameplayController.isShowReviveBoss && isCampaign && Singleton<NameBossView>.Instance.levelBossNow != 0 && countSave == maxSaves)
                {
                    dieByBossCampaign = Singleton<NameBossView>.Instance.levelBossNow;
                    Debug.Log("dieByBossCampaign:" + dieByBossCampaign);
                    uiGameplayController.isShowReviveBoss = true;
                }
                UIGameplay.instance.ShowSaveMe();
            }
            else
            {
                if (endless)
                {
                    if (isTournament && showEndTournament)
                    {
                        // Khong show endless
                        return;
                    }
                    ShowEndLess();
                }
                else
                {
                    ShowLose();
                }
            }

            UIGameplay.instance.btnPause.gameObject.SetActive(false);
            checkDelay = true;
        }
    }



    /// <summary>
    /// Tutorial and the trial level never drop crystals. A successful check shows the drop, grants
    /// 1 crystal and increments that mode's per-boss counter, and a new roll is drawn afterwards
    /// whether or not a crystal dropped.
    /// </summary>
    public void DropCrystal()
    {
        if (GameContext.Instance.isTutorial)
        {
            return;
        }
        if (GameManager.levelScene == 0)
        {
            return;
        }
        if (CheckDropCrystal())
        {
            DropCrystalView.Instance.Show();
            GoldInapp.Instance.UpdateCrystal(1, CollectCrystal.BossDrop);
            if (bossCampaign)
            {
                // Counter key from boss difficulty and level, so difficulty 2 on level 8 gives
                // CrystalDrop28.
                PlayerPrefs.SetInt("CrystalDrop" + difficultLevelBoss + "" + levelScene, PlayerPrefs.GetInt("CrystalDrop" + difficultLevelBoss + "" + levelScene, 0) + 1);
            }
            else
                if (multiPlayer)
            {
                // The level part is wave / 5 * 4 with integer division, so wave 10 uses 8.
                PlayerPrefs.SetInt("CrystalDrop" + NameBossView.Instance.typeBossNow + "" + SingletonGame<LevelManager>.Instance.GetWave() / 5 * 4, PlayerPrefs.GetInt("CrystalDrop" + NameBossView.Instance.typeBossNow + "" + SingletonGame<LevelManager>.Instance.GetWave() / 5 * 4, 0) + 1);
            }
            else
                    if (endless)
            {
                PlayerPrefs.SetInt("CrystalDrop1" + LevelManager.idBossEndless, PlayerPrefs.GetInt("CrystalDrop1" + LevelManager.idBossEndless, 0) + 1);
            }
            else
                        if (fourPvP)
            {
                PlayerPrefs.SetInt("CrystalDrop" + NameBossView.Instance.typeBossNow + "" + NameBossView.Instance.levelBossNow * 4, PlayerPrefs.GetInt("CrystalDrop" + NameBossView.Instance.typeBossNow + "" + NameBossView.Instance.levelBossNow * 4, 0) + 1);
            }
            else
            {
                PlayerPrefs.SetInt("CrystalDrop" + (difficultLevelCampaign + 1) + "" + GameManager.levelScene, PlayerPrefs.GetInt("CrystalDrop" + (difficultLevelCampaign + 1) + "" + GameManager.levelScene, 0) + 1);
            }
        }
        percentDrop = UnityEngine.Random.Range(0, 100);
    }
    /// <summary>
    /// Each mode has a chance gate and a cap. Boss campaign allows 20, 30 or 40 percent for
    /// difficulty 1 to 3, times 1.5 with Crystal_Subcription, so difficulty 2 passes rolls 0 to 44.
    /// The cap comes from maxValueCr at index levelScene / 4 - 1; for level 8 that is index 1.
    /// </summary>
    public bool CheckDropCrystal()
    {
        if (isClanBoss)
            return false;
        float ratioConfig = 1f;
        if (PlayerPrefs.GetInt("Crystal_Subcription", 0) == 1)
        {
            ratioConfig = 1.5f;
        }
        if (bossCampaign)
        {
            if (difficultLevelBoss == 1 && percentDrop >= ratioConfig * 20)
            {
                return false;
            }
            if (difficultLevelBoss == 2 && percentDrop >= ratioConfig * 30)
            {
                return false;
            }
            if (difficultLevelBoss == 3 && percentDrop >= ratioConfig * 40)
            {
                return false;
            }
            if (GameManager.levelScene / 4 - 1 < SyncDataUtil.maxValueCr.Length && GameManager.levelScene % 4 == 0 && PlayerPrefs.GetInt("CrystalDrop" + difficultLevelBoss + "" + GameManager.levelScene, 0) >= SyncDataUtil.maxValueCr[GameManager.levelScene / 4 - 1])
            {
                return false;
            }
            return true;
        }
        else
        {
            // Two-player PvP: the boss type sets the chance, with no subscription multiplier. The
            // cap index is wave / 5 - 1, and the boss type may not exceed the saved campaign
            // level.
            if (multiPlayer)
            {
                if (NameBossView.Instance.typeBossNow == 1 && percentDrop >= 20)
                {
                    return false;
                }
                if (NameBossView.Instance.typeBossNow == 2 && percentDrop >= 30)
                {
                    return false;
                }
                if (NameBossView.Instance.typeBossNow == 3 && percentDrop >= 40)
                {
                    return false;
                }
                if (PlayerPrefs.GetInt("CrystalDrop" + NameBossView.Instance.typeBossNow + "" + SingletonGame<LevelManager>.Instance.GetWave() / 5 * 4, 0) >= SyncDataUtil.maxValueCr[SingletonGame<LevelManager>.Instance.GetWave() / 5 - 1])
                {
                    return false;
                }
                if (NameBossView.Instance.typeBossNow > DecodeData.Get(GAMESTATE.LEVEL, 0))
                {
                    return false;
                }
                return true;
            }
            else
            {
                // Endless: only difficulty 1 has a chance gate, at 30 percent. The cap index is
                // idBossEndless / 4 - 1, with indices 18 to 29 moved down by one and 17 moved to
                // 29: id 76 uses 17 and id 72 uses 29. An index outside maxValueCr, or a boss
                // above the saved level, means no drop.
                if (endless)
                {
                    if (difficultLevelCampaign == 1 && percentDrop >= 30)
                    {
                        return false;
                    }
                    int bossIndex = LevelManager.idBossEndless / 4 - 1;
                    if (bossIndex > 17 && bossIndex < 30)
                    {
                        bossIndex--;
                    }
                    else if (bossIndex == 17)
                    {
                        bossIndex = 29;
                    }
                    if (SyncDataUtil.maxValueCr.Length > bossIndex && bossIndex >= 0)
                    {
                        if (PlayerPrefs.GetInt("CrystalDrop1" + LevelManager.idBossEndless, 0) >= SyncDataUtil.maxValueCr[bossIndex])
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    if (DecodeData.Get(GAMESTATE.LEVEL, 0) < LevelManager.idBossEndless)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    // Four-player PvP uses the same chances as two-player, but the cap index is
                    // levelBossNow - 1.
                    if (fourPvP)
                    {
                        if (NameBossView.Instance.typeBossNow == 1 && percentDrop >= 20)
                        {
                            return false;
                        }
                        if (NameBossView.Instance.typeBossNow == 2 && percentDrop >= 30)
                        {
                            return false;
                        }
                        if (NameBossView.Instance.typeBossNow == 3 && percentDrop >= 40)
                        {
                            return false;
                        }
                        if (PlayerPrefs.GetInt("CrystalDrop" + NameBossView.Instance.typeBossNow + "" + NameBossView.Instance.levelBossNow * 4, 0) >= SyncDataUtil.maxValueCr[NameBossView.Instance.levelBossNow - 1])
                        {
                            return false;
                        }
                        if (NameBossView.Instance.typeBossNow > DecodeData.Get(GAMESTATE.LEVEL, 0))
                        {
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        // Campaign: difficulty 0, 1 and 2 allow 20, 30 and 40 percent. The
                        // per-level cap applies only on boss levels.
                        if (difficultLevelCampaign == 0 && percentDrop >= 20)
                        {
                            return false;
                        }
                        if (difficultLevelCampaign == 1 && percentDrop >= 30)
                        {
                            return false;
                        }
                        if (difficultLevelCampaign == 2 && percentDrop >= 40)
                        {
                            return false;
                        }
                        if (GameManager.levelScene % 4 == 0 && PlayerPrefs.GetInt("CrystalDrop" + (difficultLevelCampaign + 1) + "" + GameManager.levelScene, 0) >= SyncDataUtil.maxValueCr[GameManager.levelScene / 4 - 1])
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
        }

    }

    /// <summary>
    /// The first two-player outcome to arrive wins; any later win or lose request is ignored.
    /// Update then runs the matching coroutine.
    /// </summary>
    public void ShowWinMulti()
    {
        if (GameManager.state == GameManager.State.WinMulti || GameManager.state == GameManager.State.LoseMulti)
        {
            return;
        }
        GameManager.state = GameManager.State.WinMulti;

    }

    public void ShowLoseMulti()
    {
        if (GameManager.state == GameManager.State.WinMulti || GameManager.state == GameManager.State.LoseMulti)
        {
            return;
        }
        GameManager.state = GameManager.State.LoseMulti;
    }

    /// <summary>
    /// Same rule for four-player results: the first outcome set is kept.
    /// </summary>
    public void ShowWin4Multi()
    {
        if (GameManager.state == GameManager.State.Win4Pvp || GameManager.state == GameManager.State.Lose4PvP)
        {
            return;
        }
        state = GameManager.State.Win4Pvp;
    }

    public void ShowLose4Multi()
    {
        if (GameManager.state == GameManager.State.Win4Pvp || GameManager.state == GameManager.State.Lose4PvP)
        {
            return;
        }
        state = GameManager.State.Lose4PvP;
    }

    /// <summary>
    /// Pays twice the bet, in crystals or gold according to the bet type.
    /// </summary>
    void UpdateWinGoldOrCrystal(PvPGameConfig config)
    {
        if (config.betType == BetType.Crystal)
        {
            Singleton<GoldInapp>.Instance.UpdateCrystal(config.bet * 2, CollectCrystal.PvP);
        }
        else
        {
            Singleton<GoldInapp>.Instance.UpdateGold(config.bet * 2, CollectGold.PvP);
        }
    }

    /// <summary>
    /// After the delay, shows the win dialog once. Clan 1v1 pays no bet; otherwise twice the bet is
    /// paid in crystals directly, or in gold with the gain effect. PvP points rise by winPointEnd,
    /// and the win count, win percentage and peer sync follow.
    /// </summary>
    IEnumerator ShowVictoryPVP2Player(float delay)
    {
        checkDelay = true;
        yield return new WaitForSeconds(delay);
        if (!this.uiGameplayController.dialogWin.activeInHierarchy)
        {
            this.uiGameplayController.fxWin.SetActive(true);
            this.uiGameplayController.dialogWin.SetActive(true);
            int gold = 0;
            var config = TSingleton<PvPGameFlowHandler>.Instance.Config;
            if (config.pvpType != PVPType.PvP1vs1Clan)
            {
                if (config.betType == BetType.Crystal)
                {
                    Singleton<GoldInapp>.Instance.UpdateCrystal(config.bet * 2, CollectCrystal.PvP);
                }
                else
                {
                    gold += config.bet * 2;
                }
            }
            int pvpPoint = DecodeData.Get(GAMESTATE.PVP_POINT, 0);
            pvpPoint += RoomManager.winPointEnd;
            DecodeData.Set(GAMESTATE.PVP_POINT, pvpPoint);
            DailyTaskManager.UpdateData(0, 0, 0, gold);
            StartCoroutine(GoldUp(gold));
            Singleton<GoldInapp>.Instance.UpdateGold(gold, CollectGold.PvP);
            uiGameplayController.HideUiObj();
            if (player != null)
            {
                player.SetActive(false);
            }
            PlayerPrefs.SetInt("WinMulti2", PlayerPrefs.GetInt("WinMulti2", 0) + 1);
            PvPGameManager.playerData.winPercent = ItemManager.Instance.GetWLPercent(2);
            TSingleton<PvPGameFlowHandler>.Instance.FireGameEvent(PvPSyncDataCode.GameDataChange,PvPGameManager.playerData);
            DailyQuestManager.UpdateData(pvpPoint, TypeDailyQuest.PVP, 21);
            ItemManager.loadSuccess = false;
            ItemManager.peerLoadSuccess = false;
            Singleton<AnalysticManager>.Instance.WinPVP(TypePvP.PVP2, config.bet);

        }
    }

    /// <summary>
    /// After the delay, shows the lose dialog once. PvP points drop by losePointEnd and are clamped
    /// at 0, for example 5 minus 8 gives 0.
    /// </summary>
    IEnumerator ShowDefeatPVP2Player(float delay)
    {
        checkDelay = true;
        yield return new WaitForSeconds(delay);
        if (!this.uiGameplayController.dialogLose.activeInHierarchy)
        {
            this.uiGameplayController.fxLose.SetActive(true);
            this.uiGameplayController.dialogLose.SetActive(true);
            int pvpPoint = DecodeData.Get(GAMESTATE.PVP_POINT, 0);
            pvpPoint -= RoomManager.losePointEnd;
            if (pvpPoint < 0) pvpPoint = 0;
            DecodeData.Set(GAMESTATE.PVP_POINT, pvpPoint);
            uiGameplayController.HideUiObj();
            ItemManager.loadSuccess = false;
            ItemManager.peerLoadSuccess = false;
            PlayerPrefs.SetInt("LoseMulti2", PlayerPrefs.GetInt("LoseMulti2", 0) + 1);

            PvPGameManager.playerData.winPercent = ItemManager.Instance.GetWLPercent(2);
            Singleton<AnalysticManager>.Instance.LosePVP(TypePvP.PVP2, TSingleton<PvPGameFlowHandler>.Instance.Config.bet);
        }

    }
    /// <summary>
    /// Gold formula: at wave 6 that is 10·5 + 3·GetSumDown(5) = 50 + 45 = 95. One bonus per 5 full
    /// waves is added: 100 above VIP 3, otherwise 20, so 195 or 115.
    /// </summary>
    IEnumerator ShowDefeatPvP4Player(float delay)
    {
        checkDelay = true;
        GameManager.state = GameManager.State.Lose4PvP;
        yield return new WaitForSeconds(delay);
        uiGameplayController.fxLose.SetActive(true);
        uiGameplayController.dialogLose.SetActive(true);

        int gold = 10 * (SingletonGame<LevelManager>.Instance.GetWave() - 1) + 3 * GetSumDown(SingletonGame<LevelManager>.Instance.GetWave() - 1);
        if (ItemManager.vip > 3)
            gold += 100 * (SingletonGame<LevelManager>.Instance.GetWave() / 5);
        else
            gold += 20 * (SingletonGame<LevelManager>.Instance.GetWave() / 5);
        if (gold < 0)
            gold = 0;

        int pvpPoint = DecodeData.Get(GAMESTATE.PVP_POINT, 0);
        pvpPoint -= RoomManager.losePointEnd;
        if (pvpPoint < 0) pvpPoint = 0;
        DecodeData.Set(GAMESTATE.PVP_POINT, pvpPoint);
        uiGameplayController.HideUiObj();
        ItemManager.loadSuccess = false;
        PlayerPrefs.SetInt("LoseMulti4", PlayerPrefs.GetInt("LoseMulti4", 0) + 1);
        PvPGameManager.playerData.winPercent = ItemManager.Instance.GetWLPercent(4);
        Singleton<AnalysticManager>.Instance.LosePVP(TypePvP.PVP4, TSingleton<PvPGameFlowHandler>.Instance.Config.bet);
    }

    /// <summary>
    /// A team match pays twice the bet. A free-for-all pays the bet times maxPlayer, so a bet of 50
    /// with 4 players pays 200. Points rise by winPointEnd, and the quest progress is reported
    /// before the new points are saved.
    /// </summary>
    IEnumerator ShowVictoryPVP4Player(float delay)
    {
        checkDelay = true;
        GameManager.state = GameManager.State.Win4Pvp;
        yield return new WaitForSeconds(delay);
        uiGameplayController.fxWin.SetActive(true);
        uiGameplayController.dialogWin.SetActive(true);
        int gold = 0;
        var config = TSingleton<PvPGameFlowHandler>.Instance.Config;
        if (config.betType == BetType.Crystal)
        {
            int crystal = pvpTeam ? config.bet * 2 : config.bet * config.maxPlayer;
            Singleton<GoldInapp>.Instance.UpdateCrystal(crystal, CollectCrystal.PvP);
        }
        else
        {
            gold += pvpTeam ? config.bet * 2 : config.bet * config.maxPlayer;
            if (gold < 0)
                gold = 0;
            StartCoroutine(GoldUp(gold));
            DailyTaskManager.UpdateData(0, 0, 0, gold);
            Singleton<GoldInapp>.Instance.UpdateGold(gold, CollectGold.PvP);
        }

        int pvpPoint = DecodeData.Get(GAMESTATE.PVP_POINT, 0);
        pvpPoint += RoomManager.winPointEnd;
        DailyQuestManager.UpdateData(pvpPoint, TypeDailyQuest.PVP, 21);
        DecodeData.Set(GAMESTATE.PVP_POINT, pvpPoint);
        uiGameplayController.HideUiObj();
        ItemManager.loadSuccess = false;
        PlayerPrefs.SetInt("WinMulti4", PlayerPrefs.GetInt("WinMulti4", 0) + 1);
        PvPGameManager.playerData.winPercent = ItemManager.Instance.GetWLPercent(4);
        Singleton<AnalysticManager>.Instance.WinPVP(TypePvP.PVP4, TSingleton<PvPGameFlowHandler>.Instance.Config.bet);
    }

    /// <summary>
    /// Empty here; derived classes can override it.
    /// </summary>
    public virtual void RegisterGoChat()
    {

    }

    public virtual void RegisterReplay()
    {

    }

    public virtual void SendShortChat(int chatCode)
    {

    }

    /// <summary>
    /// Schedules AllowDropMini by name 2 s later, which clears isDropMini.
    /// </summary>
    public void ReCheckDropMini()
    {
        Invoke("AllowDropMini", 2f);
    }

    void AllowDropMini()
    {
        isDropMini = false;
    }
}
