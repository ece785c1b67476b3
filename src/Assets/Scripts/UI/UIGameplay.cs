/*
 * Runs the in-game HUD and the flow after a round ends. Start wires the pause, win, lose and PvP
 * buttons, and Update and OnApplicationPause turn Escape or app suspension into pause or resume.
 * Post-match choices (home, replay, next level, refind) first ask the ad handler for its next show
 * action. They then play an interstitial, open an offer through CheckShowInapp, or continue
 * directly; each offer carries an integer close code that CheckClickClose maps back to the step to
 * resume. Revive buttons charge gold, crystals or a video, close the save-me dialog and hand
 * control to DialogPauseAds, and countRelife sets the crystal price tier. Much of the shared state
 * is static flags on ItemManager and GameManager, which these handlers reset before leaving the
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using ABIPlugins;
using Localization;

public class UIGameplay : MonoBehaviour
{
    /// <summary>
    /// Static handle assigned in Awake; the last instance to wake overwrites it.
    /// </summary>
    public static UIGameplay instance;
    public GameObject bgVideo;
    public GameObject bgGame;
    public Button btnPause;
    public GameObject fxWin, fxLose;
    public GameObject dialogWin, dialogLose, dialogOutOfTime, dialogEndless, dialogSaveMe, dialogSpecialResult,dialogSpecialDroneResult;
    public Score scoreController;
    public GameObject BotContent;
    public GameObject bgDark;
    public UIRecommendInGame uiRecommend;
    public UIDoubleGold uiDoubleGold;
    public UIQuestProgress uiQuest;
    public bool isShowReviveBoss;
    [Header("Win")]
    public Button btnHomeWin;
    public Button btnHome, btnReplayWin, btnNext;
#region END GAME
    [Header("Lose")]
    public Button btnUpgrade;
    public Button btnHomeLose, btnHomeTournament, btnReplayLose, btnHelp;
    [Header("PVP")]
    public Button btnReplayPVPWin, btnRefindWin;
    public Button btnReplayPVPLose, btnRefindLose;
#endregion
    public Text txtRelifeCrystal;
    /// <summary>
    /// Gold price of a boss revive, indexed by GameManager.Instance.dieByBossCampaign - 1. Both
    /// boss tables hold 37 entries, so a non-zero dieByBossCampaign must be 1 to 37. For example,
    /// dieByBossCampaign 6 reads index 5: 20000 gold here and 2 crystals in reviveCrystalBoss.
    /// </summary>
    public static int[] reviveGoldBoss = { 5000, 5000, 10000, 10000, 10000, 20000, 20000, 20000, 20000, 30000, 30000, 30000, 30000, 30000, 40000, 40000, 40000, 40000, 40000, 40000, 50000, 50000, 50000, 50000, 50000, 50000, 50000, 60000, 60000, 60000, 60000, 60000, 60000, 60000, 60000, 70000, 70000};
    /// <summary>
    /// Crystal counterpart of reviveGoldBoss, read with the same index; it replaces the VIP-based
    /// crystal price whenever dieByBossCampaign is non-zero.
    /// </summary>
    public static int[] reviveCrystalBoss = { 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 4,4,4,4,4,4,4,4,4,4,4,8,8};
    public bool isEvent;
    public   bool endless;
    public bool bossLevel;
    /// <summary>
    /// Passed to DialogInapp when gold is short for a revive; the value 81 also makes ClickHelp
    /// open Url[80] instead of the level's own entry.
    /// </summary>
    public int indexShow;
    /// <summary>
    /// Counts crystal revives bought through this component and selects both the crystal price tier
    /// in ClickRelifeCrystal and the x1/x2/x4 label in ShowSaveMe; gold, free and video revives
    /// leave it unchanged.
    /// </summary>
    private int countRelife;
    /// <summary>
    /// Collider state toggled by BoxEnable; it starts true, so the first call disables the player's
    /// box collider.
    /// </summary>
    private bool isEnable = true;
    /// <summary>
    /// Set true by both replay handlers; nothing in this class clears it.
    /// </summary>
    public bool isClickReplay;
    [Header("BossWord")]
    public Text userActive;
    public bool isBossWorld;
    [Header("ClanBoss")]
    public bool isClanBoss;
    public CameraFollow mCamera;
    public int countBgMusic;
    /// <summary>
    /// Holds the first random roll in PlayMusicBackground, which then rerolls until it gets a
    /// different index.
    /// </summary>
    private int lastBgMusic;
    private void Awake()
    {
        instance = this;
        // Loads the saved quest card drop rate into ItemManager's static field as soon as the HUD
        // wakes, before Start runs.
        ItemManager.dropRateQuest = DecodeData.Get(GAMESTATE.CARD_QUEST_DROP, COMMON.INT_0);
    }

    // Use this for initialization
    void Start()
    {
        bool bossCampaign = GameManager.Instance.bossCampaign;
        // Every button is null-checked before wiring, so a scene may leave any of these references
        // empty and only the assigned ones get listeners.
        if (btnPause != null)
        {
            btnPause.onClick.AddListener(() =>
            {
                ClickPause();
            });
        }
        PlayMusicBackground();
        if (btnHomeWin != null)
        {
            btnHomeWin.onClick.AddListener(() =>
            {
                ClickHomeWin();
            });
        }
        if (btnHome != null)
        {
            btnHome.onClick.AddListener(() =>
            {
                ClickHome();
            });
        }


        if (btnReplayWin != null)
        {
            btnReplayWin.onClick.AddListener(() =>
            {
                ClickReplayWin();
            });
        }
        if (btnNext != null)
        {
            btnNext.onClick.AddListener(() =>
            {
                ClickNextLevel();
            });
        }

        if (btnUpgrade != null)
        {
            btnUpgrade.onClick.AddListener(() =>
            {
                ClickUpgrade();
            });
        }
        if (btnHomeLose != null)
        {
            btnHomeLose.onClick.AddListener(() =>
            {
                ClickHomeLose();
            });
        }
        if (btnHomeTournament != null)
        {
            btnHomeTournament.onClick.AddListener(ClickHomeTournament);
        }
        if (btnReplayLose != null)
        {
            btnReplayLose.onClick.AddListener(() =>
            {
                ClickReplayLose();
            });
        }

        //pvp
        if (btnReplayPVPWin != null)
        {
            // The win and lose PvP screens share ClickReplay and ClickRefind, so both outcomes
            // replay or search for a room the same way.
            btnReplayPVPWin.onClick.AddListener(() =>
            {
                ClickReplay();
            });
        }
        if (btnRefindWin != null)
        {
            btnRefindWin.onClick.AddListener(() =>
            {
                ClickRefind();
            });
        }
        if (btnReplayPVPLose != null)
        {
            btnReplayPVPLose.onClick.AddListener(() =>
            {
                ClickReplay();
            });
        }
        if (btnRefindLose != null)
        {
            btnRefindLose.onClick.AddListener(() =>
            {
                ClickRefind();
            });
        }
        if (btnHelp != null)
        {
            btnHelp.onClick.AddListener(() =>
            {
                ClickHelp();
            });
        }

        // The tutorial hides the pause button; ClickPause and the Escape handler also refuse to
        // pause during the tutorial.
        if (GameContext.Instance.isTutorial)
        {
            btnPause.gameObject.SetActive(false);
        }
        // The quest progress panel is switched on only once the saved level reaches 4 and a quest
        // is available; otherwise it keeps whatever active state the scene gave it.
        if (DecodeData.Get(GAMESTATE.LEVEL, COMMON.INT_0) >= COMMON.INT_4 && ItemManager.isQuestAvaiable)
        {
            if (uiQuest != null)
            {
                uiQuest.gameObject.SetActive(true);
            }
        }
    }

    public void ClickChangeBG()
    {
        // Swaps between the video and static backgrounds; if neither is active in the hierarchy,
        // nothing changes.
        if (bgVideo.activeInHierarchy)
        {
            bgVideo.SetActive(false);
            bgGame.SetActive(true);
        }
        else if (bgGame.activeInHierarchy)
        {
            bgVideo.SetActive(true);
            bgGame.SetActive(false);
        }
    }

    public void PlayMusicBackground()
    {
        // Boss world always uses its own fixed track instead of a random one.
        if (GameManager.Instance.isBossWorld)
        {
            SoundManager.Instance.PlayMusic(GAMESTATE.MUSIC_BOSS_WORLD);
        }
        else
        {
            // Random.Range with int bounds excludes the upper bound, so rolls are 0 to 3. The
            // first roll is stored in lastBgMusic and the loop rerolls until it differs, so the
            // track played is one of the three others; a first roll of 2 ends on 0, 1 or 3.
            int ran = Random.Range(0, 4);
            lastBgMusic = ran;
            while (ran == lastBgMusic)
            {
                ran = Random.Range(0, 4);
            }
            switch (ran)
            {
                case COMMON.INT_0:
                    SoundManager.Instance.PlayMusic(GAMESTATE.MUSIC_GAMEPLAY1);
                    break;
                case COMMON.INT_1:
                    SoundManager.Instance.PlayMusic(GAMESTATE.MUSIC_GAMEPLAY2);
                    break;
                case COMMON.INT_2:
                    SoundManager.Instance.PlayMusic(GAMESTATE.MUSIC_GAMEPLAY3);
                    break;
                case COMMON.INT_3:
                    SoundManager.Instance.PlayMusic(GAMESTATE.MUSIC_GAMEPLAY4);
                    break;
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// Hides the bottom bar and the pause button together; ShowUiObj reverses both.
    /// </summary>
    public void HideUiObj()
    {
        //Game UI
        BotContent.SetActive(false);
        if (btnPause != null)
        {
            btnPause.gameObject.SetActive(false);
        }
    }

    public void ShowUiObj()
    {
        BotContent.SetActive(true);
        if (btnPause != null)
        {
            btnPause.gameObject.SetActive(true);
        }
    }

    void ClickPause()
    {
        // Pausing is refused before the second move, while waiting for the win, and in the
        // tutorial. Otherwise it plays the click, saves endless progress, then opens UIPause.
        if (GameManager.Instance.countMove < COMMON.INT_2 || GameManager.state == GameManager.State.WaitWin || GameContext.Instance.isTutorial)
        {
            return;
        }
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        GameManager.Instance.SaveEndless();
        UIPause.Instance.PauseActive();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape is handled on key release and resolved in priority order. Tutorial and PvP modes
        // ignore it, and an open save-me dialog closes its top popup or skips. An open win or
        // endless dialog just hides, and several end-of-game states and ad pause ignore it. A
        // paused game (timeScale 0) resumes; otherwise the game pauses.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (GameContext.Instance.isTutorial)
            {
                return;
            }
            if (GameManager.Instance.multiPlayer)
            {
                return;
            }
            if (GameManager.Instance.fourPvP)
            {
                return;
            }
            // With the save-me dialog open, Escape first dismisses the topmost popup on
            // PopupManager's stack; only when that stack is empty does it count as skipping the
            // revive.
            if (dialogSaveMe != null && dialogSaveMe.activeInHierarchy)
            {
                if (PopupManager.Instance.popupStacks.Count > COMMON.INT_0)
                {
                    PopupManager.Instance.popupStacks.Peek().Hide();
                }
                else
                {
                    UISaveMe.instance.ClickSkip();
                }
            }
            else if (dialogWin != null && dialogWin.activeInHierarchy)
            {
                dialogWin.SetActive(false);
            }
            else if (dialogEndless != null && dialogEndless.activeInHierarchy)
            {
                dialogEndless.SetActive(false);
            }
            else if (GameManager.state == GameManager.State.WaitWin)
            {
                return;
            }
            else if (GameManager.state == GameManager.State.Win)
            {
                return;
            }
            else if (GameManager.state == GameManager.State.StartGame)
            {
                return;
            }
            else if (GameManager.state == GameManager.State.WinMulti)
            {
                return;
            }
            else if (GameManager.state == GameManager.State.LoseMulti)
            {
                return;
            }
            else if (GAMESTATE.isPauseAds)
            {
                return;
            }
            else if (Time.timeScale == COMMON.INT_0)
            {
                if (UIPause.Instance != null)
                {
                    UIPause.Instance.ClickResume();
                }
            }
            else
            {
                if (UIPause.Instance != null)
                {
                    // Same three guards as ClickPause, but on this path no click sound plays and
                    // SaveEndless is not called.
                    if (GameManager.Instance.countMove < COMMON.INT_2 || GameManager.state == GameManager.State.WaitWin || GameContext.Instance.isTutorial)
                    {
                        return;
                    }
                    UIPause.Instance.PauseActive();
                }
                else if (DialogPauseAds.Instance != null)
                {
                    DialogPauseAds.Instance.ClickResume();
                }
            }
        }
    }

    void ClickHomeTournament()
    {
        // The scene change waits for the interstitial callback, so the tournament scene loads only
        // after the ad step finishes.
        AdmobManager.Instance.ShowInterstitial(() =>
        {
            WaitScene.Instance.LoadScene("Tournament");
        });
    }

    void ClickHomeWin()
    {
        // PvP replay and full-skill flags, the super league skin and the random ship are reset
        // before any branch runs, so every exit from the win screen leaves them reset.
        ItemManager.isReplayPvP = false;
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        ItemManager.isPvpFullSkill = false;
        ItemManager.EnableSkinSuperLeague();
        ItemManager.CheckResetPVPRandomShip();
        CrossAdsManager.Instance.HideFloatAds();
        if (GameContext.Instance.isTutorial)
        {
			Player.PassFirstToutorial();
            WaitScene.Instance.LoadScene("ChoseLevel");
        }
        else
        {
            // This isEvent is the component's own inspector flag; the rating check below and
            // LoadHomeOrEvent read GameManager.Instance.isEvent instead.
            if (isEvent)
            {
                WaitScene.Instance.LoadScene("Event");
            }
            else if (ItemManager.statusFirstGame && (GameManager.levelScene == COMMON.INT_4 || GameManager.levelScene == COMMON.INT_8) && PlayerPrefs.GetInt("RateGame", COMMON.INT_0) == COMMON.INT_0 && !GameManager.Instance.isEvent)
            {
                DialogRateGame.Instance.Show(() =>
                {
                    LoadHomeOrEvent();
                });
            }
            else
            {
                // Otherwise the ad handler chooses between an interstitial, an offer with close
                // code 4, or going straight to Home or the event scene.
                CheckShowAdClickHome();
            }
        }
    }

    public void ClickHome()
    {
        ItemManager.isReplayPvP = false;
        ItemManager.isPvpFullSkill = false;
        ItemManager.EnableSkinSuperLeague();
        ItemManager.CheckResetPVPRandomShip();
        // Power-up flags and the listener volume are reset before leaving; ClickHomeLose and the
        // max-level branch of ClickNextLevel do the same resets.
        ItemManager.isPause = false;
        ItemManager.activeBoom = false;
        ItemManager.activeInvi = false;
        ItemManager.life = false;
        ItemManager.powerUp = false;
        ItemManager.superPower = false;
        AudioListener.volume = SoundManager.MAX_VOLUME;
        // PvP modes leave the room first and load EndLessChose only from LeaveRoom's callback,
        // with no ad step.
        if (GameManager.Instance.fourPvP || GameManager.Instance.multiPlayer)
        {
            CrossAdsManager.Instance.HideFloatAds();
            PvPGameFlowHandler.Instance.LeaveRoom(() =>
            {
                WaitScene.Instance.LoadScene("EndLessChose");
            });
        }
        else
        {
            CheckShowAd(() =>
            {
                WaitScene.Instance.LoadScene("Home");
            });
        }
    }

    void CheckShowAd(System.Action callback)
    {
        // Unlike CheckShowAdClickHome, only AdmobShow is acted on here; an InappShow result or any
        // other action runs the callback immediately.
        AdShowAction showAds = AdmobManager.Instance.handler.GetNextAdShowAction();
        if (showAds == AdShowAction.AdmobShow)
        {
             AdmobManager.Instance.ShowInterstitial(() =>
             {
                 callback();
             });
        }
        else
        {
            callback();
        }
    }

    void ClickHomeLose()
    {
        // Resets the same flags as ClickHome, but non-PvP games go through CheckShowAdClickHome,
        // so they can also see an offer.
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        ItemManager.isPvpFullSkill = false;
        ItemManager.EnableSkinSuperLeague();
        ItemManager.CheckResetPVPRandomShip();
        CrossAdsManager.Instance.HideFloatAds();
        ItemManager.isPause = false;
        ItemManager.activeBoom = false;
        ItemManager.activeInvi = false;
        ItemManager.life = false;
        ItemManager.powerUp = false;
        ItemManager.superPower = false;
        ItemManager.isReplayPvP = false;
        // On the PvP path the room is left first, and LoadHomeOrEvent picks the destination
        // afterwards.
        if (GameManager.Instance.fourPvP || GameManager.Instance.multiPlayer)
        {
            CrossAdsManager.Instance.HideFloatAds();
            PvPGameFlowHandler.Instance.LeaveRoom(() =>
            {
                LoadHomeOrEvent();
            });
        }
        else
        {
            CheckShowAdClickHome();
        }
    }

    public void CheckShowAdClickHome()
    {
        // Three-way dispatch shared by the home exits: an interstitial then LoadHomeOrEvent, an
        // offer whose close code 4 also ends in LoadHomeOrEvent, or LoadHomeOrEvent directly.
        AdShowAction showAds = AdmobManager.Instance.handler.GetNextAdShowAction();
        if (showAds == AdShowAction.AdmobShow)
        {
            AdmobManager.Instance.ShowInterstitial(() =>
             {
                 LoadHomeOrEvent();
             });
        }
        else if (showAds == AdShowAction.InappShow)
        {
            CheckShowInapp(COMMON.INT_4);
        }
        else
        {
            LoadHomeOrEvent();
        }
    }

    void LoadHomeOrEvent()
    {
        // Destination priority is the event scene, then the PvP lobby after leaving the room, then
        // Home.
        if (GameManager.Instance.isEvent)
        {
            WaitScene.Instance.LoadScene("Event");
        }
        else if (GameManager.Instance.fourPvP || GameManager.Instance.multiPlayer)
        {
            CrossAdsManager.Instance.HideFloatAds();
            PvPGameFlowHandler.Instance.LeaveRoom(() =>
            {
                WaitScene.Instance.LoadScene("EndLessChose");
            });
        }
        else
        {
            WaitScene.Instance.LoadScene("Home");
        }
    }

    void ClickReplayWin()
    {
        // In the normal campaign, replay from the win screen does not reload the scene: it closes
        // the win dialog and reopens UICustomItem with false. Boss campaign replays load
        // LoadingBoss, and level 0 goes to Upgrade.
        isClickReplay = true;
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        if (GameManager.Instance.bossCampaign)
        {
            WaitScene.Instance.LoadScene("LoadingBoss");
        }
        else
        {
            if (GameManager.levelScene == COMMON.INT_0)
            {
                WaitScene.Instance.LoadScene("Upgrade");
            }
            else if (ItemManager.statusFirstGame && (GameManager.levelScene == COMMON.INT_4 || GameManager.levelScene == COMMON.INT_8) && PlayerPrefs.GetInt("RateGame", COMMON.INT_0) == COMMON.INT_0)
            {
                DialogRateGame.Instance.Show(() =>
                {
                    dialogWin.SetActive(false);
                    UICustomItem.Instance.Show(false);
                });
            }
            else
            {
                AdShowAction showAds = AdmobManager.Instance.handler.GetNextAdShowAction();
                if (showAds == AdShowAction.AdmobShow)
                {
                    AdmobManager.Instance.ShowInterstitial(() =>
                    {
                        dialogWin.SetActive(false);
                        UICustomItem.Instance.Show(false);
                    });
                }
                else if (showAds == AdShowAction.InappShow)
                {
                    // Close code 1 makes CheckClickClose close the win dialog and reopen
                    // UICustomItem, matching the other two branches.
                    CheckShowInapp(COMMON.INT_1);
                }
                else
                {
                    dialogWin.SetActive(false);
                    UICustomItem.Instance.Show(false);
                }
            }
        }
    }

    public void ClickReplayLose()
    {
        isClickReplay = true;
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        // Only the bomb and invincibility flags are cleared on a lose replay; the other power-up
        // flags keep their values.
        ItemManager.activeBoom = false;
        ItemManager.activeInvi = false;
        AdShowAction showAds = AdmobManager.Instance.handler.GetNextAdShowAction();
        Debug.LogError(showAds);
        if (showAds == AdShowAction.AdmobShow)
        {
            AdmobManager.Instance.ShowInterstitial(() =>
            {
                EndReplay();
            });
        }
        else if (showAds == AdShowAction.InappShow)
        {
            // Close code 2 routes back to EndReplay once the offer closes.
            CheckShowInapp(COMMON.INT_2);
        }
        else
        {
            EndReplay();
        }
    }

    void ClickReplay()
    {
        // PvP replay goes through the same balance check as refind, with replay true selecting
        // PvPGameFlowHandler.Replay.
        CheckGoldOrCrystal(true);
    }

    void CheckGoldOrCrystal(bool replay)
    {
        PvPGameConfig config = PvPGameFlowHandler.Instance.Config;
        // The bet must be affordable in the room's currency: a Gold bet of 500 needs
        // CheckGold(500) to pass, while a Crystal bet is checked against crystals instead.
        if ((config.betType == BetType.Gold && Singleton<GoldInapp>.Instance.CheckGold(config.bet)) || (config.betType == BetType.Crystal && Singleton<GoldInapp>.Instance.CheckCrystal(config.bet)))
        {
            // Password rooms for two players are validated with the server first; a rejection
            // leaves the room and returns to EndLessChose instead of playing.
            if (!string.IsNullOrEmpty(config.password) && config.maxPlayer == 2)
            {
                AbiClientLib.RequestMananger.ValidateBeforePlay((ok) =>
                {
                    if (ok)
                    {
                        QuickPlay(replay);
                    }
                    else
                    {
                        PvPGameFlowHandler.Instance.LeaveRoom(() =>
                        {
                            WaitScene.Instance.LoadScene("EndLessChose");
                        });
                    }
                });
            }
            else
            {
                QuickPlay(replay);
            }
        }
        else
        {
            // The message key follows the bet type, and the dialog's third argument leaves the
            // room and loads EndLessChose.
            string errorMsg = config.betType == BetType.Gold ? "msg_not_enough_gold_1" : "msg_not_enough_crystal_1";
            DialogConfirm.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(errorMsg), null, () =>
            {
                PvPGameFlowHandler.Instance.LeaveRoom(() =>
                {
                    WaitScene.Instance.LoadScene("EndLessChose");
                });
            });
        }
    }

    void QuickPlay(bool replay)
    {
        // True rejoins through Replay; false starts a new search through QuickPlayOther.
        if (replay)
        {
            PvPGameFlowHandler.Instance.Replay();
        }
        else
        {
            PvPGameFlowHandler.Instance.QuickPlayOther();
        }
    }

    void ClickRefind()
    {
        ItemManager.isReplayPvP = false;
        PvPGameConfig config = PvPGameFlowHandler.Instance.Config;
        // The room filter is built asynchronously from the player's combat power; the balance
        // check and QuickPlayOther run only inside its callback, after the config has been
        // updated.
        UIQuickPlay1vs1.GetQuickRoomFilter(config, ItemManager.combatPower, (roomFilter) =>
        {
            config.roomFilters = roomFilter;
            ItemManager.ParsePvPRandomConfig(ref config);
            CheckGoldOrCrystal(false);
        });
    }

    void EndReplay()
    {
        // Clears relifeInlevel on every path, then either loads the boss loading scene or closes
        // the matching result dialog in place. Endless reopens UICustomItem with true, special
        // mode reopens UILevelSpecial at the current special level, and normal levels reopen
        // UICustomItem with false.
        if (GameManager.Instance.bossCampaign)
        {
            GameManager.relifeInlevel = false;
            WaitScene.Instance.LoadScene("LoadingBoss");
        }
        else
        {
            GameManager.relifeInlevel = false;
            if (endless)
            {
                dialogEndless.SetActive(false);
                UICustomItem.Instance.Show(true);
            }
            else if (ItemManager.isSpecialMode)
            {
                dialogSpecialResult.SetActive(false);
                UILevelSpecial.Instance.Show(ItemManager.levelSpecial);
            }
            else
            {
                dialogLose.SetActive(false);
                UICustomItem.Instance.Show(false);
            }
        }
    }

    public void ClickNextLevel()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        // Special mode clears the power-up flags and restores the volume before moving on, as the
        // home handlers do.
        if (ItemManager.isSpecialMode)
        {
            ItemManager.isPause = false;
            ItemManager.activeBoom = false;
            ItemManager.activeInvi = false;
            ItemManager.life = false;
            ItemManager.powerUp = false;
            ItemManager.superPower = false;
            AudioListener.volume = SoundManager.MAX_VOLUME;
        }
        if (GameManager.Instance.bossCampaign)
        {
            // Boss campaign returns to level selection with isBackBoss set instead of advancing
            // levelScene.
            ItemManager.isBackBoss = true;
            WaitScene.Instance.LoadScene("ChoseLevel");
        }
        else
        {
            // Campaign difficulty resets to 0 on every non-boss next-level click.
            GameManager.difficultLevelCampaign = 0;
            // Below SyncDataUtil.MAX_LEVEL the level index advances by one; at or above it, the
            // player is sent Home instead.
            if (GameManager.levelScene < SyncDataUtil.MAX_LEVEL)
            {
                if (ItemManager.statusFirstGame && (GameManager.levelScene == COMMON.INT_4 || GameManager.levelScene == COMMON.INT_8) && PlayerPrefs.GetInt("RateGame", 0) == COMMON.INT_0)
                {
                    // In the rating branch the increment happens inside the dialog callback, so
                    // levelScene changes only when the dialog finishes; for example, level 4
                    // becomes 5 and then ChoseLevel loads.
                    DialogRateGame.Instance.Show(() =>
                    {
                        GameManager.levelScene++;
                        WaitScene.Instance.LoadScene("ChoseLevel");
                    });
                }
                else
                {
                    // Here the increment comes before the ad step, so every outcome, including the
                    // offer path with close code 3, loads ChoseLevel with the next level already
                    // set.
                    GameManager.levelScene++;
                    AdShowAction showAds = AdmobManager.Instance.handler.GetNextAdShowAction();
                    if (showAds == AdShowAction.AdmobShow)
                    {
                        AdmobManager.Instance.ShowInterstitial(() =>
                        {
                            WaitScene.Instance.LoadScene("ChoseLevel");
                        });
                    }
                    else if (showAds == AdShowAction.InappShow)
                    {
                        CheckShowInapp(COMMON.INT_3);
                    }
                    else
                    {
                        WaitScene.Instance.LoadScene("ChoseLevel");
                    }
                }
            }
            else
            {
                ItemManager.activeBoom = false;
                ItemManager.activeInvi = false;
                ItemManager.life = false;
                ItemManager.powerUp = false;
                ItemManager.superPower = false;
                AudioListener.volume = SoundManager.MAX_VOLUME;
                ItemManager.isPause = false;
                GameManager.difficultLevelCampaign = 0;
                // Endless boss levels refresh the tournament details before leaving.
                if (endless && bossLevel)
                {
                    TSingleton<TournamentHandler>.Instance.UpdateOnlyTournamentDetail();
                }
                // This branch loads Home through SceneManager directly, bypassing WaitScene and
                // any ad step.
                SceneManager.LoadScene("Home");
            }
        }
    }

    /// <summary>
    /// Free revive: no charge, only analytics, closing the save-me dialog and handing control to
    /// DialogPauseAds.
    /// </summary>
    public void ClickRelifeFree()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        CrossAdsManager.Instance.HideFloatAds();
        AnalysticManager.Instance.ClickSaveMe();
        // Every revive path clears EventBackButton's endGameSuccess before closing the save-me
        // dialog.
        EventBackButton.Instance.endGameSuccess = false;
        dialogSaveMe.SetActive(false);
        DialogPauseAds.Instance.Show();
    }

    public void ClickRelifeGold()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        CrossAdsManager.Instance.HideFloatAds();
        AnalysticManager.Instance.ClickSaveMe();
        // The default price comes from UISaveMe; a boss death replaces it with reviveGoldBoss, so
        // dieByBossCampaign 3 costs 10000 gold.
        int goldCost = UISaveMe.instance.GoldCost;
        if (GameManager.Instance.dieByBossCampaign != COMMON.INT_0)
        {
            goldCost = reviveGoldBoss[GameManager.Instance.dieByBossCampaign - COMMON.INT_1];
        }
        if (Singleton<GoldInapp>.Instance.CheckGold(goldCost))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldCost, SpendGold.Relife);
            EventBackButton.Instance.endGameSuccess = false;
            // SaveGameNew is set for endless runs outside tournaments, here and in the crystal and
            // video revive paths.
            if (endless && !GameManager.Instance.isTournament)
            {
                PlayerPrefs.SetInt("SaveGameNew", COMMON.INT_1);
            }
            dialogSaveMe.SetActive(false);
            DialogPauseAds.Instance.Show();

            Dictionary<string, object> temp = new Dictionary<string, object>();
            temp["fb_content_id"] = "Relife";
            SingletonGame<FBManager>.Instance.PutEventFB("fb_mobile_spent_credits", goldCost, temp);
        }
        else
        {
            // When gold is short, the save-me countdown stops while the confirm dialog is up; its
            // first callback opens DialogInapp at indexShow and its second resumes the countdown.
            UISaveMe.instance.StopCountDown();
            DialogConfirm.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () =>
            {
                DialogInapp.Instance.Show(indexShow, true);
            }, () =>
             {
                 UISaveMe.instance.ResumeCountDown();
             });
        }
    }

    public void ClickRelifeCrystal()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        CrossAdsManager.Instance.HideFloatAds();
        AnalysticManager.Instance.ClickSaveMe();
        // Price tiers before the boss override: VIP 12 and up pays 2 when countRelife is 1 and 4
        // otherwise, VIP 5 to 11 pays 2, and lower VIPs get 0 here. A boss death then replaces the
        // tier with reviveCrystalBoss.
        int crystalCost = COMMON.INT_0;
        if (ItemManager.vip >= COMMON.INT_12)
        {
            if (countRelife == COMMON.INT_1)
            {
                crystalCost = COMMON.INT_2;
            }
            else
            {
                crystalCost = COMMON.INT_4;
            }
        }
        else if (ItemManager.vip >= 5 && ItemManager.vip < COMMON.INT_12)
        {
            crystalCost = COMMON.INT_2;
        }
        if (GameManager.Instance.dieByBossCampaign != COMMON.INT_0)
        {
            crystalCost = reviveCrystalBoss[GameManager.Instance.dieByBossCampaign - COMMON.INT_1];
        }
        // The tiered price applies only from the second crystal revive on, and only for VIP above
        // 4 or boss deaths; every other purchase, including every first one, costs exactly 1
        // crystal. For example, VIP 12 pays 1, then 2, then 4; VIP 3 always pays 1.
        if (countRelife >= COMMON.INT_1 && (ItemManager.vip > 4 || GameManager.Instance.dieByBossCampaign != COMMON.INT_0))
        {
            if (Singleton<GoldInapp>.Instance.CheckCrystal(crystalCost))
            {
                // countRelife rises only after the balance check passes, so a failed purchase
                // keeps the current tier.
                countRelife++;
                Singleton<GoldInapp>.Instance.UpdateCrystal(-crystalCost, SpendCrystal.Relife);
                EventBackButton.Instance.endGameSuccess = false;
                if (endless && !GameManager.Instance.isTournament)
                {
                    PlayerPrefs.SetInt("SaveGameNew", COMMON.INT_1);
                }
                dialogSaveMe.SetActive(false);
                DialogPauseAds.Instance.Show();
            }
            else
            {
                UISaveMe.instance.StopCountDown();
                DialogConfirm.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_crystal), () =>
                {
                    // Crystal shortfalls open DialogInapp at index 3 rather than at indexShow.
                    DialogInapp.Instance.Show(COMMON.INT_3, true);
                }, () =>
                 {
                     UISaveMe.instance.ResumeCountDown();
                 });
            }
        }
        else
        {
            if (Singleton<GoldInapp>.Instance.CheckCrystal(COMMON.INT_1))
            {
                countRelife++;
                Singleton<GoldInapp>.Instance.UpdateCrystal(-COMMON.INT_1, SpendCrystal.Relife);
                EventBackButton.Instance.endGameSuccess = false;
                if (endless && !GameManager.Instance.isTournament)
                {
                    PlayerPrefs.SetInt("SaveGameNew", COMMON.INT_1);
                }
                dialogSaveMe.SetActive(false);
                DialogPauseAds.Instance.Show();

                // Only this one-crystal branch reports the spend event through FBManager; the
                // tiered branch above sends none.
                Dictionary<string, object> temp = new Dictionary<string, object>();
                temp["fb_content_id"] = "Relife";
                SingletonGame<FBManager>.Instance.PutEventFB("fb_mobile_spent_credits", COMMON.FLOAT_2000, temp);
            }
            else
            {
                UISaveMe.instance.StopCountDown();
                DialogConfirm.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_crystal), () =>
                {
                    DialogInapp.Instance.Show(COMMON.INT_3, true);
                }, () =>
                 {
                     UISaveMe.instance.ResumeCountDown();
                 });
            }
        }
    }

    public void ClickRelifeVideo()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        CrossAdsManager.Instance.HideFloatAds();
        AnalysticManager.Instance.ClickSaveMe();
        ItemManager.Instance.SetCountClickVideoReward();
        // A video is required only from saved level 3 on or with a non-zero campaign difficulty;
        // before that, the revive runs immediately as a coroutine with no ad.
        if (DecodeData.Get(GAMESTATE.LEVEL, COMMON.INT_0) >= COMMON.INT_3 || GameManager.difficultLevelCampaign != COMMON.INT_0)
        {
            AnalysticManager.Instance.VideoPopupClick("Relife");
            AdmobManager.Instance.ShowVideo(RelifeDone());
        }
        else
        {
            StartCoroutine(RelifeDone());
        }
    }

    IEnumerator RelifeDone()
    {
        // Yields once before acting, then restores timeScale to 1 ahead of the dialog hand-off.
        yield return new WaitForSeconds(0f);
        Time.timeScale = COMMON.INT_1;
        // The watched event uses the same condition as ClickRelifeVideo, so the no-video path
        // records no watch.
        if (DecodeData.Get(GAMESTATE.LEVEL, COMMON.INT_0) >= COMMON.INT_3 || GameManager.difficultLevelCampaign != COMMON.INT_0)
        {
            AnalysticManager.Instance.VideoWatched("Relife");
        }
        EventBackButton.Instance.endGameSuccess = false;
        if (endless && !GameManager.Instance.isTournament)
        {
            PlayerPrefs.SetInt("SaveGameNew", COMMON.INT_1);
        }
        dialogSaveMe.SetActive(false);
        DialogPauseAds.Instance.Show();

        Dictionary<string, object> temp = new Dictionary<string, object>();
        temp["fb_content_id"] = "Relife";
        // The analytics call comes after every revive step, and its exceptions are swallowed, so a
        // failure there cannot escape the coroutine.
        try
        {
            SingletonGame<FBManager>.Instance.PutEventFB("TimesShowVideo", COMMON.FLOAT_1, temp);
        }
        catch (System.Exception ) { }
    }

    void ClickHelp()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        // The help URL table is indexed by level - 1, so level 5 reads Url[4]; indexShow 81
        // overrides it with Url[80], and an empty entry opens nothing.
        string url = GAMESTATE.Url[GameManager.levelScene - COMMON.INT_1];
        if (indexShow == COMMON.INT_81)
        {
            url = GAMESTATE.Url[COMMON.INT_80];
        }
        if (url == string.Empty)
        {
            return;
        }
        Application.OpenURL(url);
    }

    public void ShowSaveMe()
    {
        if (dialogSaveMe != null)
        {
            if (txtRelifeCrystal != null)
            {
                // Labels cover only countRelife 0, 1 and 2; from 3 on, the text is left as it was.
                if (countRelife == COMMON.INT_0)
                {
                    txtRelifeCrystal.text = "x1";
                }
                else if (countRelife == COMMON.INT_1)
                {
                    txtRelifeCrystal.text = "x2";
                }
                else if (countRelife == COMMON.INT_2)
                {
                    txtRelifeCrystal.text = "x4";
                }
            }
            dialogSaveMe.SetActive(true);
        }
    }

    public void HideSaveMe()
    {
        if (dialogSaveMe != null)
        {
            dialogSaveMe.SetActive(false);
        }
    }

    void ClickUpgrade()
    {
        CrossAdsManager.Instance.HideFloatAds();
        // Clears the recommended ship, switches to menu music and records the first upgrade click
        // by moving clickUpgradeGame from 0 to 1; any other value is left alone.
        ItemManager.shipRecommend = COMMON.INT_0;
        SoundManager.Instance.PlayMusic(GAMESTATE.MUSIC_MENU1);
        if (ItemManager.clickUpgradeGame == COMMON.INT_0)
        {
            ItemManager.clickUpgradeGame = COMMON.INT_1;
        }
        WaitScene.Instance.LoadScene("Upgrade");
    }

    void OnApplicationPause(bool isPause)
    {
        // Backgrounding the app pauses only single-player games in the Playing state, through the
        // same guarded ClickPause.
        if (isPause && !GameManager.Instance.fourPvP && !GameManager.Instance.multiPlayer && GameManager.state == GameManager.State.Playing)
        {
            ClickPause();
        }
    }

    public void CheckShowInapp(int uiAfterShowSale)
    {
        // uiAfterShowSale is the CheckClickClose code to run when the offer closes: 1 closes the
        // win dialog for replay, 2 runs EndReplay, 3 loads ChoseLevel, 4 goes home or to the
        // event, 5 loads BossWorldLoopy.
        int uiClick = uiAfterShowSale;
        // typeInappShow advances one step per call. 0 goes to 1 (start pack) if Pass3Days is 0 and
        // the current start pack is 5 or lower, else to 2 (sale). 1 or 2 go to 3 (subscription),
        // or straight to 4 if a subscription was already shown or its show count is 5 or more. 3
        // goes to 4, and 4 stays 4.
        if (ItemManager.typeInappShow == COMMON.INT_0)
        {
            if (PlayerPrefs.GetInt("Pass3Days", COMMON.INT_0) == COMMON.INT_0)
            {
                if (Singleton<ItemManager>.Instance.GetCurrentStartPack() <= COMMON.INT_5)
                {
                    ItemManager.typeInappShow = COMMON.INT_1;
                }
                else
                {
                    ItemManager.typeInappShow = COMMON.INT_2;
                }
            }
            else
            {
                ItemManager.typeInappShow = COMMON.INT_2;
            }
        }
        else if (ItemManager.typeInappShow == COMMON.INT_2 || ItemManager.typeInappShow == COMMON.INT_1)
        {
            if (ItemManager.isShowedSub)
            {
                ItemManager.typeInappShow = COMMON.INT_4;
            }
            else if (Singleton<ItemManager>.Instance.GetCountShowSub((int)SubscriptionManager.showSubscription) >= COMMON.INT_5)
            {
                ItemManager.typeInappShow = COMMON.INT_4;
            }
            else
            {
                ItemManager.typeInappShow = COMMON.INT_3;
                // While isShowedSub stays set, the subscription step is skipped on later calls.
                ItemManager.isShowedSub = true;
            }
        }
        else if (ItemManager.typeInappShow == COMMON.INT_3)
        {
            ItemManager.typeInappShow = COMMON.INT_4;
        }
        switch (ItemManager.typeInappShow)
        {
            case COMMON.INT_1:
                UIRecommendStartpack.Instance.Show(Singleton<ItemManager>.Instance.GetCurrentStartPack(), () =>
                {
                    CheckClickClose(uiClick);
                });
                break;

            case COMMON.INT_2:
                // The best-sale offer needs the isBestSale flag, GetDayTotalPlay above 3 and a
                // non-zero pack; otherwise the pack saved under ItemSale is shown.
                if (GAMESTATE.isBestSale && Singleton<ItemManager>.Instance.GetDayTotalPlay() > COMMON.INT_3 && ItemManager.packBestSaling != COMMON.INT_0)
                {
                    UIBestSale.Instance.Show(ItemManager.packBestSaling, () =>
                    {
                        CheckClickClose(uiClick);
                    });
                }
                else
                {
                    DialogSaleItem.Instance.Show(PlayerPrefs.GetInt("ItemSale", 0), true, () =>
                    {
                        CheckClickClose(uiClick);
                    });
                }
                break;

            case COMMON.INT_3:
                // With no subscription type to offer, the method calls itself; typeInappShow is
                // now 3, so that call moves it to 4 and shows a random sale instead.
                if (SubscriptionManager.showSubscription != SubType.NONE)
                {
                    CrossAdsManager.Instance.HideFloatAds();
                    UiSubscription.Instance.Show(() =>
                    {
                        CheckClickClose(uiClick);
                    });
                }
                else
                {
                    CheckShowInapp(uiClick);
                }
                break;

            case COMMON.INT_4:
                //sale randome
                ItemManager.showedPack = Singleton<ItemManager>.Instance.GetSalePackRandom();
                if (Singleton<ItemManager>.Instance.GetCountNotSaleShow((int)ItemManager.showedPack) < COMMON.INT_3)
                {
                    DialogSaleItem.Instance.ShowRandom(() =>
                    {
                        CheckClickClose(uiClick);
                    });
                    Singleton<ItemManager>.Instance.SetCountNotSaleShow((int)ItemManager.showedPack, false);
                }
                else
                {
                    CheckClickClose(uiClick);
                }
                break;
        }
    }

    void CheckClickClose(int typeClick)
    {
        // Codes not listed here do nothing, leaving the player on the current screen.
        switch (typeClick)
        {
            case COMMON.INT_1:
                dialogWin.SetActive(false);
                UICustomItem.Instance.Show(false);
                break;

            case COMMON.INT_2:
                EndReplay();
                break;

            case COMMON.INT_3:
                WaitScene.Instance.LoadScene("ChoseLevel");
                break;

            case COMMON.INT_4:
                LoadHomeOrEvent();
                break;

            case 5:
                WaitScene.Instance.LoadScene("BossWorldLoopy");
                break;
        }
    }

    void ShowMoreRelifeBoss()
    {

    }
    #region test show
    /// <summary>
    /// Forces Pass3Days and resets the subscription show count, then runs the offer sequence 100
    /// times with close code 2, stepping typeInappShow through its states.
    /// </summary>
    public void TestInapp()
    {
        PlayerPrefs.SetInt("Pass3Days", COMMON.INT_1);
        Singleton<ItemManager>.Instance.SetCountShowSub((int)SubscriptionManager.showSubscription, COMMON.INT_0);
        for (int i = COMMON.INT_0; i < COMMON.INT_100; i++)
        {
            CheckShowInapp(COMMON.INT_2);
        }
    }

    #endregion

    /// <summary>
    /// Flips isEnable and applies it to the BoxCollider2D on the object tagged Player, which is
    /// looked up on every call. The first call after start disables the collider, and the next
    /// re-enables it.
    /// </summary>
    public void BoxEnable()
    {
        if (isEnable)
        {
            isEnable = false;
        }
        else if (!isEnable)
        {
            isEnable = true;
        }
        GameObject player = GameObject.FindWithTag("Player");
        player.GetComponent<BoxCollider2D>().enabled = isEnable;
    }
}
