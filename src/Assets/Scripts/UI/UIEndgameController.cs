/*
 * Drives the campaign end-of-level screen, which serves both wins and losses according to isWin.
 * OnEnable runs on every activation: it dims the background, fills the difficulty, level, time and
 * gold labels, and starts the delayed WaitShowUI step. Outside the tutorial, OnEnable also asks
 * the ship recommender whether to show a recommendation panel or the ads and share button instead.
 * Start, which Unity runs once after the first OnEnable, plays the win or defeat music, updates
 * quests, achievements and analytics, and wires the share button on a first boss win. OnDisable
 * resets the labels and hides the panels that were opened.
 */
using System.Collections;
using ABIPlugins;
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class UIEndgameController : Singleton<UIEndgameController>
{
    public Text txtTime;
    public Text txtGold;
    public Text txtGoldBoss;
    public Text txtTotalGold;
    public Text txtMode;
    public Text txtLevel;
    public GameObject ui;
    public TimeController time;
    public Button btnShare;

    /// <summary>
    /// Read by both OnEnable and Start, so it must be set before the object is activated.
    /// </summary>
    public bool isWin;

    // Use this for initialization

    void Start()
    {
        if (isWin)
        {
            // Start runs after the first OnEnable, so on a first boss win this hides the ads and
            // shows share even if OnEnable chose otherwise. Because Start runs only once, the
            // listener is added only once.
            if (GameManager.Instance.firstWinLevelBoss)
            {
                CrossAdsManager.Instance.HideFloatAds();
                btnShare.gameObject.SetActive(true);
                btnShare.onClick.AddListener(() =>
                {
                    ShareAction();
                });
            }
            SoundManager.Instance.PlayMusic(GAMESTATE.MUSIC_VICTORY2, false);
            // The tutorial moves the home button to where the next button sits and hides next and
            // replay, so home is the only way out.
            if (TSingleton<GameContext>.Instance.isTutorial)
	        {
	            UIGameplay.instance.btnHomeWin.transform.position =
	                UIGameplay.instance.btnNext.transform.position;
	            UIGameplay.instance.btnNext.gameObject.SetActive(false);
	            UIGameplay.instance.btnReplayWin.gameObject.SetActive(false);
	        }
            else
            {
                // Victory quests and achievements are counted outside the tutorial only.
                DailyQuestManager.UpdateData(1, TypeDailyQuest.CAMPAIN, AchivermentType.VICTORY);
                AchivermentManager.timesVictoryCampaign++;
                AchivermentManager.Instance.UpdateData();
            }

	        // The gold animation plays only when some gold was earned.
	        if (GameManager.goldMake > 0)
	        {
                UIRewardAll.instance.ShowOnlyAnim(TypeRewardAll.GOLD);
	        }

	        // The PlayerPrefs flag makes this tracking event fire only the first time level 3 is
	        // won.
	        if (GameManager.levelScene == 3 && PlayerPrefs.GetInt("TrackLevelWin3", 0) == 0)
	        {
	            FBManager.Instance.AppsFlyerTrackEvent("Level_Win3");
	            PlayerPrefs.SetInt("TrackLevelWin3", 1);
	        }

	        AnalysticManager.Instance.UseSpaceshipWinCampaign(GameManager.levelScene, PlayerController.Instance.typeBull + 1); //thắng Campaign
        } else
        {
            SoundManager.Instance.PlayMusic(GAMESTATE.MUSIC_DEFEAT, false);
            AnalysticManager.Instance.UseSpaceshipLoseCampaign(GameManager.levelScene, PlayerController.Instance.typeBull + 1);  //thua Campaign
        }

	    // Runs after both outcomes and reports the wave count to the survival quest.
	    DailyQuestManager.UpdateData(LevelManager.Instance.GetWave(), TypeDailyQuest.CAMPAIN, AchivermentType.SURVIVAL);
	}

    /// <summary>
    /// Plays the click sound, then shares a screenshot together with a fixed text message.
    /// </summary>
    void ShareAction()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        Share.Instance.ShareScreenshotWithText(" Hey, This is my game progress in Alien Shooter \n"
        +"http://share.example/progress.html");
    }

    void OnEnable()
    {
        UIGameplay.instance.bgDark.SetActive(true);
        // Difficulty 0, 1 and 2 map to the medium, hard and crazy labels. Any other value leaves
        // txtMode unchanged.
        switch (GameManager.difficultLevelCampaign)
        {
            case 0:
                txtMode.text = TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.btn_medium);
                break;
            case 1:
                txtMode.text = TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.btn_hard);
                break;
            case 2:
                txtMode.text = TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.title_crazy_mode);
                break;
        }
        
        txtLevel.text = TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.title_level) + " " + GameManager.levelScene;
        ShowTime();
        ShowGold();
        ShowGoldBossKill();
        ShowGoldTotal();
        StartCoroutine(WaitShowUI());
        
        if (!TSingleton<GameContext>.Instance.isTutorial)
	    {
	        ShipType typeRecommend =
	            TSingleton<ShipRecommender>.Instance.GetRecommendShip(GameManager.levelScene,
	                (GameMode)GameManager.difficultLevelCampaign, ItemManager.startShip, isWin);
	        Debug.Log("typeRecommend:" + typeRecommend);
	        // With no ship to recommend, players past saved level 3 get floating ads with share
	        // hidden on a win, or the share button on a loss. Players at level 3 or below get
	        // neither.
	        if (typeRecommend == ShipType.NoThing)
	        {
	            if (DecodeData.Get(GAMESTATE.LEVEL, 0) > 3)
	            {
                    
                    if (isWin)
	                {
                        CrossAdsManager.Instance.ShowFloatAds();
	                    btnShare.gameObject.SetActive(false);
	                }
	                else
	                {
	                    btnShare.gameObject.SetActive(true);
	                }
	            }
	        }
	        else
	        {
	            // Ads are hidden so they do not overlap the recommendation panel. The chosen ship
	            // is kept in shipRecommend, which WaitShowUI may overwrite.
	            CrossAdsManager.Instance.HideFloatAds();
                UIGameplay.instance.uiRecommend.ShowRecommend((int)typeRecommend);
                ItemManager.shipRecommend = (int)typeRecommend;
            }
	    }
    }

    /// <summary>
    /// DeactiveAll resets the screen for its next activation. Hiding ads here also covers the case
    /// where OnEnable showed them.
    /// </summary>
    void OnDisable()
    {
        DeactiveAll();
        CrossAdsManager.Instance.HideFloatAds();
    }

    void DeactiveAll()
    {
        txtTime.text = "0";
        txtGold.text = "0";
        txtGoldBoss.text = "0";
        txtTotalGold.text = "0"; 
        ui.SetActive(false);
        UIGameplay.instance.uiRecommend.panelRecommend.SetActive(false);
        UIGameplay.instance.bgDark.SetActive(false);
    }

    void ShowTime()
    {
        txtTime.text = time.timebonus.ToString();
    }

    void ShowGold()
    {
        if (!TSingleton<GameContext>.Instance.isTutorial)
	    {
	        DailyQuestManager.UpdateData(GameManager.goldMake, TypeDailyQuest.CAMPAIN, AchivermentType.RICHER);
	    }
	    
        // Boss gold is shown on its own line, so the normal line shows the difference. For
        // example, 1500 total with 500 from the boss shows 1,000. If the boss share exceeds the
        // total, the whole total is shown instead.
        if (GameManager.goldMake >= GameManager.goldBossMake)
        {
            txtGold.text = (GameManager.goldMake - GameManager.goldBossMake).ToString("n0");
        }
        else
        {
            txtGold.text = GameManager.goldMake.ToString("n0");
        }
    }

    void ShowGoldBossKill()
    {
        txtGoldBoss.text = GameManager.goldBossMake.ToString("n0");
    }

    void ShowGoldTotal()
    {
        // When the "x2Gold" flag is 1, half the gold is shown first (integer division, so 1501
        // shows 750). AutoDoubleGold then runs after 2 seconds. Invoke finds it by its name
        // string, so renaming that method stops the doubling.
        if (PlayerPrefs.GetInt("x2Gold") == 1)
        {
            txtTotalGold.text = (GameManager.goldMake / 2).ToString("n0");
            Invoke("AutoDoubleGold", 2f);
        }
        else
        {
            txtTotalGold.text = GameManager.goldMake.ToString("n0");
        }
    }

    void AutoDoubleGold()
    {
        GoldDoubleView.Instance.AutoRunDouble();
    }

    /// <summary>
    /// The 0.4 second delay runs after OnEnable. Unity stops the coroutine if the object is
    /// deactivated first, and in that case none of the steps below run.
    /// </summary>
    IEnumerator WaitShowUI()
    {
        yield return new WaitForSeconds(0.4f);


        // Level 0 never shows the inner panel.
        if (GameManager.levelScene == 0)
        {
            ui.SetActive(false);
        }
        else
        {
            ui.SetActive(true);
            // Only levels 9, 15, 25, 35, 50, 65 and 80 set a ship here. At other levels,
            // shipRecommend keeps its earlier value, such as the one OnEnable stored.
            if (ItemManager.checkDrop)
            {
                Debug.Log("CheckDrop");
                if (GameManager.levelScene == 9)
                {
                    ItemManager.shipRecommend = 4;
                }
                else if (GameManager.levelScene == 15)
                {
                    ItemManager.shipRecommend = 5;
                }
                else if (GameManager.levelScene == 25)
                {
                    ItemManager.shipRecommend = 6;
                }
                else if (GameManager.levelScene == 35)
                {
                    ItemManager.shipRecommend = 7;
                }
                else if (GameManager.levelScene == 50)
                {
                    ItemManager.shipRecommend = 8;
                }
                else if (GameManager.levelScene == 65)
                {
                    ItemManager.shipRecommend = 9;
                }
                else if (GameManager.levelScene == 80)
                {
                    ItemManager.shipRecommend = 10;
                }
                Debug.Log(ItemManager.shipRecommend);
                // The popup can appear once per ship. The flag is set only when the popup actually
                // shows, so a failed roll allows another try on a later end screen.
                if (PlayerPrefs.GetInt("ShipRecommendNew" + ItemManager.shipRecommend, 0) == 0)
                {
                    ItemManager.isRecommendShowFirst = true;
                    // Random.Range with ints excludes the upper bound, so the roll is 0 to 100. A
                    // rate of 30 therefore passes on 31 of 101 values. The popup also requires the
                    // stored value for that ship's key to be 0.
                    int random = Random.Range(0, 101);
                    if (random <= ItemManager.rateRecommendPopup && DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(ItemManager.shipRecommend),0) == 0)
                    {
                        SingletonPopup<UIRecommnedGun>.Instance.Show(TypeRecommend.SHIP);
                        Debug.Log("Show Recommend");
                        PlayerPrefs.SetInt("ShipRecommendNew" + ItemManager.shipRecommend, 1);
                    }
                }
            }
        }

        // The double-gold offer is shown once saved progress reaches level 4, or at any difficulty
        // other than 0.
        if (DecodeData.Get(GAMESTATE.LEVEL, 0) >= 4 || GameManager.difficultLevelCampaign!=0)
        {
            UIGameplay.instance.uiDoubleGold.Show();
        }

        // Set only after the delay and the popups above, so during the first 0.4 seconds it keeps
        // its earlier value.
        EventBackButton.Instance.endGameSuccess = true;
    }
}
