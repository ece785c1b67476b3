/*
 * Runs the home screen. Start loads remote-config values into ItemManager statics, closes any PvP
 * or chat session and wires the menu buttons. It then either opens a popup that a daily quest
 * requested and returns early, or goes on to the best-sale check, the recommend-play popup and the
 * daily-return gift. The daily-return logic keeps its state in the PlayerPrefs keys "DayNew",
 * "YearNew", "DayReturn" and "AllDayReturn", and compares them with the day of year from
 * TimeFromToGoogle. The sale button is driven by the "ItemSale" pref: CheckStartpackSale and
 * SetIconSale set it up, while CheckBestSalePack and ShowBestSale choose and show a rotating
 * best-sale pack. The leaderboard request chains a global query, then a country query, before it
 * loads the leaderboard scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;
using ABIPlugins;
using Random = UnityEngine.Random;

public class HomeController : Singleton<HomeController>
{
    /// <summary>
    /// Used in two ways: as the campaign level needed for clan features (ClickClan and the
    /// recommend popup), and as the exclusive upper bound of the day window in CheckBestSalePack.
    /// </summary>
    public const int timeCheckPack = 20;
    /// <summary>
    /// Exclusive upper bound for the "ItemSale" index that ClickStartpack passes to DialogSaleItem,
    /// so valid indexes run from 0 to 17.
    /// </summary>
    private const int maxPackSale = 18;

    public Button btnSingleplayer;
    public Button btnMultiplayer;
    public Button btnUpgrade;
    public Button btnDailyTask;
    public Button btnLeader;

    public Button btnService;
    public Button btnSpin;

    public Button btnClan;
    public Button btnFirsttime;
    public Button btnVip;

    public Button btnCard;
    /// <summary>
    /// Replaces the spin button image in Start when ItemManager.combatPower is above 150000.
    /// </summary>
    public Sprite sprSpinVip;
    public Button btnBestSale;
    /// <summary>
    /// ShowBestSale activates one of these banner objects, chosen by the best-sale pack number;
    /// packs 1, 7, 8 and 9 share the crystal object.
    /// </summary>
    public GameObject objBestSaleCrystal;
    public GameObject objBestSaleTerminator;
    public GameObject objBestSaleEpic;
    public GameObject objBestSaleBall;
    public GameObject objBestSaleGold;
    public GameObject objBestSaleTicket;
    public GameObject objBestSaleFriday;

    public GameObject avatarFrame;
    public GameObject backObj;
    public Image imgAvatar;
    public Button btnAvatar;

    public Text txtLevelMax;
    public GameObject notiQuest;

    public GameObject iconShip;
    /// <summary>
    /// SetIconSale indexes this list from 0 to 5 for the "ItemSale" values 5 to 8, 13 and 16, so it
    /// needs at least six entries.
    /// </summary>
    public List<Sprite> listSprShip;

    public Sprite sprSalePack;
    public Sprite sprSaleGold;
    public Sprite sprSaleCrystal;
    public Sprite sprSaleShip;
    public Sprite sprSaleTicket;
    public Sprite sprTicket;

    public Text txtFirsttime;
    /// <summary>
    /// True while the first-time button offers start packs rather than a sale. CheckStartpackSale
    /// sets it, and ClickStartpack reads it to decide which popup to open.
    /// </summary>
    private bool isStart;

    /// <summary>
    /// Position in the daily gift cycle; Start moves it through 1 to 28 and stores it in the
    /// "DayReturn" pref.
    /// </summary>
    public static int dayReturn;

    private int sizeSale = maxPackSale;

    /// <summary>
    /// Overwritten with GAMESTATE.Us before each use in SetAvatarFB and ClickAvatar.
    /// </summary>
    User user = new User();

    public bool isSpinning;
    public bool isStaySpin;
    public bool isOpenChest;

    /// <summary>
    /// Cached two-second wait, created in Start.
    /// </summary>
    WaitForSeconds waitShowBestSale;

    private DateTime timeBestSale;
    private TimeSpan countTimeBestSale;
    /// <summary>
    /// Counts how many pack stages CheckBestSalePack has examined on this instance. Once it exceeds
    /// 4, the recursion from pack 5 back to pack 1 stops.
    /// </summary>
    private int countCheck;

    // LeaderBoard
    private TestQueryLeaderboard dataLeaderBoardGlobal;
    /// <summary>
    /// Both query components live on an empty GameObject that Start creates; ClickLeaderboard and
    /// OnResultGlobal call them later.
    /// </summary>
    private TestQueryLeaderboardCountry dataLeaderBoardCountry;

    void Start()
    {
        // Copies remote-config values into ItemManager statics first, so that popups shown later
        // in Start already see them.
        ItemManager.isOneTimeOffer = TSingleton<FBRemoteConfigManager>.Instance.GetBoolValue(RemoteConfigKey.active_one_time_offer);
        ItemManager.firstStarterPrice = TSingleton<FBRemoteConfigManager>.Instance.GetIntValue(RemoteConfigKey.first_starter_pack_price);
        ItemManager.firstCrystalPrice = TSingleton<FBRemoteConfigManager>.Instance.GetIntValue(RemoteConfigKey.first_crystal_price);
        ItemManager.rateRecommendPopup = TSingleton<FBRemoteConfigManager>.Instance.GetIntValue(RemoteConfigKey.rate_recommend_popup);
        ItemManager.starterPackGroup = TSingleton<FBRemoteConfigManager>.Instance.GetIntValue(RemoteConfigKey.starter_pack_group);
        ItemManager.typeStarterPack1 = TSingleton<FBRemoteConfigManager>.Instance.GetIntValue(RemoteConfigKey.starter_pack1_type);

        ItemManager.rate_Slow_Motion = TSingleton<FBRemoteConfigManager>.Instance.GetFloatValue(RemoteConfigKey.slow_motion_ratio);
        // A zero ratio from remote config falls back to 0.1.
        if (ItemManager.rate_Slow_Motion == 0) ItemManager.rate_Slow_Motion = 0.1f;


        // The home screen always leaves any PvP connection and chat session; ClickMultiplayer and
        // ClickClan reconnect as needed.
        TSingleton<PvPPhotonEventHandler>.Instance.Disconnect();
        ChatHandler.Instance.Disconnected();
        DailyQuestManager.instance.CheckTimePlay();
        FlagManager.Instance.LoadData(PlayerPrefs.GetString("countryIpUrl", string.Empty));

        // Clears and reschedules local notifications only once for each time the GAMESTATE flag is
        // raised, then lowers the flag.
        if (GAMESTATE.isPushNotification)
        {
            LocalNotification.ClearNotifications();
            NotificationManager.Instance.PushNotification();
            GAMESTATE.isPushNotification = false;
        }

        if (ItemManager.combatPower > 150000)
        {
            btnSpin.GetComponent<Image>().sprite = sprSpinVip;
        }

        // Resets the special-mode state and the ad network every time the home screen opens.
        ItemManager.levelSpecial = 0;
        ItemManager.isSpecialMode = false;
        ItemManager.typeAds = ItemManager.TypeAds.ADMOB;
        WaitScene.Instance.HideLoading();

        GameObject parent = new GameObject();
        dataLeaderBoardGlobal = parent.AddComponent<TestQueryLeaderboard>();
        dataLeaderBoardCountry = parent.AddComponent<TestQueryLeaderboardCountry>();

        // Loads the PvP random-mode info in the background if the controller has not been
        // initialised yet. ClickMultiplayer repeats this with a loading overlay if the player
        // clicks before it completes.
        if (!TSingleton<PVPRandomModeController>.Instance.IsInitialize)
        {
            AbiClientLib.RequestMananger.Instance.ReadPvPRandomInfoBehaviour.Request((isPvPRandom, isRadomPlaying, remainTime) =>
            {
                TSingleton<PVPRandomModeController>.Instance.Init(isRadomPlaying, remainTime);
            });
        }

        waitShowBestSale = new WaitForSeconds(2f);

        ItemManager.isHome = true;
        ItemManager.isPassCampaign = false;
        ABIPlugins.CrossAdsManager.Instance.HideFloatAds();
        // Random.Range with ints excludes the upper bound, so this returns 0 or 1 and each menu
        // track plays half the time.
        if (Random.Range(0, 2) == 0) SoundManager.Instance.PlayMusic(GAMESTATE.MUSIC_MENU1, true);
        else SoundManager.Instance.PlayMusic(GAMESTATE.MUSIC_MENU2, true);
      
        btnSingleplayer.onClick.AddListener(() => { ClickSingleplayer(); });
        btnMultiplayer.onClick.AddListener(() => { ClickMultiplayer(); });
        btnUpgrade.onClick.AddListener(() => { ClickUpgrade(); });
        btnDailyTask.onClick.AddListener(() => { ClickDailyTask(); });
        btnLeader.onClick.AddListener(() => { ClickLeaderboard(); });

        btnService.onClick.AddListener(() => { ClickService(); });

        btnClan.onClick.AddListener(() => { ClickClan(); });
        btnVip.onClick.AddListener(() => { ClickVip(); });
        btnFirsttime.onClick.AddListener(() => { ClickStartpack(); });
        btnCard.onClick.AddListener(() => { ClickCard(); });
        btnSpin.onClick.AddListener(() => { ClickSpin(); });
        btnAvatar.onClick.AddListener(() => { ClickAvatar(); });

        // The version check runs once per session, because the static flag is set before the
        // request goes out; ShowUpdate receives the result.
        if (!GAMESTATE.isCheckUpdate)
        {
            GAMESTATE.isCheckUpdate = true;
            DungRequestBehaviour.mCheckVersionUpdate.Request(this.ShowUpdate);
        }

        // DecodeData.Get returns the stored campaign level, with 0 as the default when nothing is
        // saved.
        txtLevelMax.text = "Lv " + DecodeData.Get(GAMESTATE.LEVEL, 0);

        // The leaderboard button is hidden while the device reports no network, since every path
        // from ClickLeaderboard needs the network or loads an online scene.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            btnLeader.gameObject.SetActive(false);
        }
        else
        {
            btnLeader.gameObject.SetActive(true);
        }

        SetAvatarFB();
        CheckShowAvatar(true);
        CheckStartpackSale();

        // A daily quest can ask for a popup on return home. Each of these branches shows that
        // popup and returns, which skips the best-sale, recommend and daily-gift steps below for
        // this visit. The spin and invite flags are cleared here; the chest flag is left as it is.
        if (DailyQuestManager.isGoSpin)
        {
            SingletonPopup<SpinController>.Instance.Show();
            DailyQuestManager.isGoSpin = false;
            return;
        }
        else if (DailyQuestManager.isGoInvite)
        {
            SingletonPopup<UIService>.Instance.Show();
            DailyQuestManager.isGoInvite = false;
            return;
        }
        else if (DailyQuestManager.isGoChest)
        {
            SingletonPopup<SpinController>.Instance.Show();
            return;
        }

        // During the first three days of play the best sale is never checked, and the first-time
        // button stays visible. After that, WaitCheckBestSale runs after a two-second delay.
        if (ItemManager.Instance.GetDayTotalPlay() > 3)//do not show best sale when you play under 3 days from install
        {
            StartCoroutine(WaitCheckBestSale());
        }
        else
        {
            btnFirsttime.gameObject.SetActive(true);
        }

        {//Recommend Play
            // countGoHome counts home visits in this session. The recommend popup appears only
            // from the second visit on, when no best sale is active and a daily return has been
            // recorded.
            ItemManager.countGoHome++;

            if (!GAMESTATE.isBestSale && ItemManager.countGoHome > 1 && PlayerPrefs.GetInt("DayReturn", 0) != 0)
            {
                // The branches are checked in order, and only the first matching one runs. For
                // example, a level-25 player who has already played PvP lands in the clan branch
                // and never reaches the boss-world check. A level-18 player who has played PvP
                // skips the clan branch and reaches the boss-world and event checks.
                if (DecodeData.Get(GAMESTATE.LEVEL, 0) >= 12 && PlayerPrefs.GetInt(GAMESTATE.FIRST_PLAY_PVP, 0) == 0)//Multi
                {
                    SingletonPopup<ABIPlugins.UIRecommendPlay>.Instance.Show(TypeRecommendPlay.Multi);
                }
                else if (DecodeData.Get(GAMESTATE.LEVEL, 0) >= timeCheckPack)//Clan
                {
                    if (PlayerPrefs.GetInt(GAMESTATE.FIRST_PLAY_CLAN, 0) == 0)
                    {
                        SingletonPopup<ABIPlugins.UIRecommendPlay>.Instance.Show(TypeRecommendPlay.Clan);
                    }
                }
                else if (DecodeData.Get(GAMESTATE.LEVEL, 0) >= 16)
                {
                    if (GAMESTATE.isBossWorldGoing && PlayerPrefs.GetInt(GAMESTATE.FIRST_PLAY_BOSSWORLD, 0) == 0)//World Boss
                    {
                        SingletonPopup<ABIPlugins.UIRecommendPlay>.Instance.Show(TypeRecommendPlay.BossWorld);
                    }
                    else if (GAMESTATE.GetEvent && PlayerPrefs.GetInt(GAMESTATE.FIRST_PLAY_EVENT, 0) == 0)//Event
                    {
                        SingletonPopup<ABIPlugins.UIRecommendPlay>.Instance.Show(TypeRecommendPlay.Event);
                    }
                }
            }
        }

        //check time after update
        if (PlayerPrefs.GetInt("ResetTimeFukUser2702", 0) == 0)
        {
            if (TimeFromToGoogle.Instance.Now().DayOfYear != PlayerPrefs.GetInt("DayNew", 0))
            {
                PlayerPrefs.SetInt("DayNew", TimeFromToGoogle.Instance.Now().DayOfYear - 1);
                PlayerPrefs.SetInt("YearNew", TimeFromToGoogle.Instance.Now().Year);
                Debug.Log("Reset day roi ne:" + PlayerPrefs.GetInt("Day"));
                PlayerPrefs.SetInt("ResetTimeFukUser2702", 1);
            }
        }

        // Daily quests are activated and saved on every visit. The new-day branch below activates
        // them again after resetting "IsNewDailyQuest1".
        DailyQuestManager.instance.ActiveDailyQuest();
        DailyQuestManager.SavePrefCurrent();

        if (PlayerPrefs.GetString("ClanName") != string.Empty)
        {
            DailyQuestManager.UpdateData(1, TypeDailyQuest.SOCIAL, 38);
        }

        CheckNotifiQuest();

        // On the first run, with no stored day, only today is recorded, so no daily gift is shown
        // until a later day.
        if (PlayerPrefs.GetInt("DayNew", 0) == 0)
        {
            PlayerPrefs.SetInt("DayNew", TimeFromToGoogle.Instance.Now().DayOfYear);
            PlayerPrefs.SetInt("YearNew", TimeFromToGoogle.Instance.Now().Year);
        }
        else
        {
            // On a year change, "DayNew" resets to 0 so the day-of-year comparisons still work.
            // For example, if the stored value was 365 and today is day 1, then 1 == 0 + 1 keeps
            // the streak, while day 2 breaks it.
            if (TimeFromToGoogle.Instance.Now().Year == PlayerPrefs.GetInt("YearNew") + 1)
            {
                PlayerPrefs.SetInt("DayNew", 0);
                PlayerPrefs.SetInt("YearNew", TimeFromToGoogle.Instance.Now().Year);
            }

            dayReturn = PlayerPrefs.GetInt("DayReturn", 0);
            Debug.Log("---dayReturn:" + dayReturn);
            Debug.Log("---DateTime.Now.Year:" + TimeFromToGoogle.Instance.Now().ToString());
            Debug.Log("---DateTime.Now.DayOfYear:" + TimeFromToGoogle.Instance.Now().DayOfYear);
            Debug.Log("---DayNew:" + PlayerPrefs.GetInt("DayNew", 0));

            int allDayReturnValue;
            allDayReturnValue = PlayerPrefs.GetInt("AllDayReturn", 0);
            // Players at level 2 or below get no daily gift; Start stops here for them.
            if (DecodeData.Get(GAMESTATE.LEVEL, 0) <= 2)
            {
                ItemManager.isCheckRentGun = true;
                return;
            }
            else if (TimeFromToGoogle.Instance.Now().Year < PlayerPrefs.GetInt("YearNew", 0))
            {
                ItemManager.isCheckRentGun = true;

                return;
            }
            else if (dayReturn != 0 && TimeFromToGoogle.Instance.Now().DayOfYear <= PlayerPrefs.GetInt("DayNew", 0))
            {
                ItemManager.isCheckRentGun = true;
                DailyQuestManager.GetCurrentValue();
                DailyQuestManager.SavePrefCurrent();
                return;
            }

            // Exactly one day after the stored day, the consecutive-return streak grows by one;
            // any other gap resets it to 0. isCheckRentGun is cleared only on a consecutive day
            // and keeps its previous value otherwise.
            if (TimeFromToGoogle.Instance.Now().DayOfYear == PlayerPrefs.GetInt("DayNew", 0) + 1)
            {
                ItemManager.isCheckRentGun = false;
                allDayReturnValue += 1;
            }
            else
            {
                allDayReturnValue = 0;
            }

            // The gift cycle wraps after 28: a stored 27 becomes 28, and a stored 28 becomes 1.
            if (dayReturn < 28)
            {
                dayReturn += 1;
            }
            else
            {
                dayReturn = 1;
            }

            Debug.Log("dayReturn:" + dayReturn);

            SingletonPopup<ABIPlugins.UIDailyGiftNew>.Instance.Show(dayReturn);

            // Today is stored as "DayNew" after the popup is shown, so the same-day guard above
            // stops a second gift when the player returns to this screen later today.
            PlayerPrefs.SetInt("DayNew", TimeFromToGoogle.Instance.Now().DayOfYear);
            PlayerPrefs.SetInt("DayReturn", dayReturn);
            PlayerPrefs.SetInt("ActiveDay", PlayerPrefs.GetInt("ActiveDay", 0) + 1);
            ItemManager.Instance.SetDayTotalPlay();
            PlayerPrefs.SetInt("AllDayReturn", allDayReturnValue);

            // The updated streak, cycle position and active-day count are reported as analytics
            // events after they are saved.
            SingletonGame<FBManager>.Instance.PutEventFB("AllDayReturn", allDayReturnValue);
            SingletonGame<FBManager>.Instance.PutEventFB("DayReturn", dayReturn);
            SingletonGame<FBManager>.Instance.PutEventFB("ActiveDay", PlayerPrefs.GetInt("ActiveDay"));

            // Resetting this pref before ActiveDailyQuest gives the new day a fresh set of daily
            // quests.
            PlayerPrefs.SetInt("IsNewDailyQuest1", 0);
            DailyQuestManager.instance.ActiveDailyQuest();
            DailyQuestManager.SavePrefCurrent();

            CheckNotifiQuest();
        }
    }

    /// <summary>
    /// Callback for the version check in Start; the update popup appears only when the server
    /// reports that an update is needed.
    /// </summary>
    void ShowUpdate(bool needUpdate, string message)
    {
        if (needUpdate)
        {
            SingletonPopup<PopupUpdate>.Instance.Show(message);
        }
    }

    /// <summary>
    /// Runs two seconds after Start. Pack type 6 from the server is shown as it is. Any other type
    /// goes through CheckBestSalePack, which sets ItemManager.packBestSaling to the pack that is
    /// then shown.
    /// </summary>
    IEnumerator WaitCheckBestSale()
    {
        yield return new WaitForSeconds(2);
        {//check best sale when display home
            Debug.Log("BestSale:" + GAMESTATE.isBestSale);
            if (GAMESTATE.isBestSale)
            {                
                if (GAMESTATE.dataBestSale.type == 6)
                {
                    ShowBestSale(6);
                    ItemManager.packBestSaling = 6;
                }
                else
                {
                    Debug.Log("CheckBestSale");
                    CheckBestSalePack(GAMESTATE.dataBestSale.type);
                    ShowBestSale(ItemManager.packBestSaling);
                }

                // While a best-sale pack is active, "ItemSale" is reset to 0.
                if (ItemManager.packBestSaling != 0)
                {
                    PlayerPrefs.SetInt("ItemSale", 0);
                }

                // The best-sale popup opens by itself only if ItemManager.isBestSaleShowed is
                // still false. Either way, the first-time button is hidden in favour of the
                // best-sale button.
                if (!ItemManager.isBestSaleShowed)
                {
                    SingletonPopup<ABIPlugins.UIBestSale>.Instance.Show(ItemManager.packBestSaling);
                }

                btnFirsttime.gameObject.SetActive(false);
                GoldInapp.Instance.ActiveSpriteSale();
            }
            else
            {
                btnFirsttime.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// This only turns the quest notification dot on; it never hides the dot.
    /// </summary>
    public void CheckNotifiQuest()
    {
        if (DailyQuestManager.GetNotifiCation())
        {
            notiQuest.SetActive(true);
        }
    }
    /// <summary>
    /// Counts the start packs 1 to 4 whose "StartPackNew" flag is 1. When all four are set, or
    /// "Pass3Days" is 1, the button switches to sale mode; otherwise it keeps offering start packs.
    /// </summary>
    public void CheckStartpackSale()
    {
        int countStart = 0;
        for (int i = 1; i < 5; i++)
        {
            if (PlayerPrefs.GetInt("StartPackNew" + i, 0) == 1)
                countStart += 1;
        }
        if (countStart == 4)
        {
            isStart = false;
            SetIconSale();
            txtFirsttime.text = TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue("title_sale");//"Sale";
        }
        else
        {
            if (PlayerPrefs.GetInt("Pass3Days", 0) == 1)
            {
                isStart = false;
                SetIconSale();
                txtFirsttime.text = TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue("title_sale");//"Sale";
            }
            else
            {
                isStart = true;
                txtFirsttime.text = TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue("title_firsttime");//"HOT DEAL";
            }
        }
    }

    /// <summary>
    /// Chooses the first-time button sprite from the "ItemSale" index: 10 is gold, 12 is crystal, 4
    /// is ticket, 0 to 3 and 9, 11, 14, 15, 17 use the pack sprite, and 5 to 8, 13, 16 use the ship
    /// sprite. Any other value leaves the current sprite.
    /// </summary>
    public void SetIconSale()
    {
        iconShip.SetActive(false);
        if (PlayerPrefs.GetInt("ItemSale") == 10)
        {
            btnFirsttime.GetComponent<Image>().sprite = sprSaleGold;
        }
        else if (PlayerPrefs.GetInt("ItemSale") == 12)
        {
            btnFirsttime.GetComponent<Image>().sprite = sprSaleCrystal;
        }
        else if (PlayerPrefs.GetInt("ItemSale") == 4)
        {
            iconShip.SetActive(true);
            btnFirsttime.GetComponent<Image>().sprite = sprSaleTicket;
        }
        else if (PlayerPrefs.GetInt("ItemSale") >= 0 && PlayerPrefs.GetInt("ItemSale") <= 3)
        {
            btnFirsttime.GetComponent<Image>().sprite = sprSalePack;
        }
        else if (PlayerPrefs.GetInt("ItemSale") == 9 || PlayerPrefs.GetInt("ItemSale") == 11 || PlayerPrefs.GetInt("ItemSale") == 14 || PlayerPrefs.GetInt("ItemSale") == 15 || PlayerPrefs.GetInt("ItemSale") == 17)
        {
            btnFirsttime.GetComponent<Image>().sprite = sprSalePack;
        }
        else if (PlayerPrefs.GetInt("ItemSale") >= 5 && PlayerPrefs.GetInt("ItemSale") <= 8)
        {
            iconShip.SetActive(true);
            btnFirsttime.GetComponent<Image>().sprite = sprSaleShip;
        }
        else if (PlayerPrefs.GetInt("ItemSale") == 13 || PlayerPrefs.GetInt("ItemSale") == 16)
        {
            iconShip.SetActive(true);
            btnFirsttime.GetComponent<Image>().sprite = sprSaleShip;
        }
        // The sale ship image is reset to the default first. Only the ship cases below replace it
        // and also mark the upgrade button with the sale sprite: values 5 to 8 map to entries 0 to
        // 3, 13 to entry 4, and 16 to entry 5.
        imgShipSale.sprite = sprShipDefault;
        switch (PlayerPrefs.GetInt("ItemSale"))
        {
            case 4:
                iconShip.GetComponent<Image>().sprite = sprTicket;
                iconShip.GetComponent<Image>().SetNativeSize();
                break;
            case 5:
                iconShip.GetComponent<Image>().sprite = listSprShip[0];
                imgShipSale.sprite = listShipSale[0];
                btnUpgrade.GetComponent<Image>().sprite = sprButtonSale;
                break;
            case 6:
                iconShip.GetComponent<Image>().sprite = listSprShip[1];
                imgShipSale.sprite = listShipSale[1];
                btnUpgrade.GetComponent<Image>().sprite = sprButtonSale;
                break;
            case 7:
                iconShip.GetComponent<Image>().sprite = listSprShip[2];
                imgShipSale.sprite = listShipSale[2];
                btnUpgrade.GetComponent<Image>().sprite = sprButtonSale;
                break;
            case 8:
                iconShip.GetComponent<Image>().sprite = listSprShip[3];
                imgShipSale.sprite = listShipSale[3];
                btnUpgrade.GetComponent<Image>().sprite = sprButtonSale;
                break;
            case 13:
                iconShip.GetComponent<Image>().sprite = listSprShip[4];
                imgShipSale.sprite = listShipSale[4];
                btnUpgrade.GetComponent<Image>().sprite = sprButtonSale;
                break;
            case 16:
                iconShip.GetComponent<Image>().sprite = listSprShip[5];
                imgShipSale.sprite = listShipSale[5];
                btnUpgrade.GetComponent<Image>().sprite = sprButtonSale;
                break;
        }
        // SetNativeSize resizes each image to its new sprite; it runs on iconShip only when that
        // icon is visible.
        if (iconShip.activeInHierarchy)
        {
            iconShip.GetComponent<Image>().SetNativeSize();
        }
        btnFirsttime.GetComponent<Image>().SetNativeSize();
    }

    /// <summary>
    /// Clears the seven x2 purchase flags every time it runs, even if the method then returns early
    /// because a best sale is active after the third day.
    /// </summary>
    public void ActiveSalePack()
    {
        PlayerPrefs.SetInt("x2Inapp1", 0);
        PlayerPrefs.SetInt("x2Inapp2", 0);
        PlayerPrefs.SetInt("x2Inapp3", 0);
        PlayerPrefs.SetInt("x2Inapp4", 0);
        PlayerPrefs.SetInt("x2Inapp5", 0);
        PlayerPrefs.SetInt("x2Inapp6", 0);
        PlayerPrefs.SetInt("x2Crystal", 0);
        if (ItemManager.Instance.GetDayTotalPlay() > 3)//do not show sales pack when you play first 3 days
        {
            if (GAMESTATE.isBestSale)
            {
                return;
            }
        }

        // Above level 3, a random sale pack is shown if it has been shown fewer than three times.
        // Each showing increases its count, except for the X2InappCrystal pack, whose count never
        // increases here.
        if (DecodeData.Get(GAMESTATE.LEVEL, 0) > 3)
        {            
            //get disabled sale
            ItemManager.showedPack = ItemManager.Instance.GetSalePackRandom();

            if (ItemManager.Instance.GetCountSaleShow((int)ItemManager.showedPack) < 3)
            {
                SingletonPopup<ABIPlugins.DialogSaleItem>.Instance.ShowRandom(() =>
                {

                });

                //set number of disabled sale
                if (ItemManager.showedPack != SalePackType.X2InappCrystal)
                {
                    ItemManager.Instance.SetCountSaleShow((int)ItemManager.showedPack, false);//add number of show per day
                }
            }
        }
        // Gold (10) and crystal (12) sales also refresh the sale sprites in the gold shop.
        // CheckStartpackSale then sets the first-time button again, even when level 3 or below
        // skipped the random sale.
        if (PlayerPrefs.GetInt("ItemSale") == 10 || PlayerPrefs.GetInt("ItemSale") == 12)
        {
            GoldInapp.Instance.ActiveSpriteSale();
        }
        CheckStartpackSale();
    }


    public void ClickService()
    {
        // Hides the avatar frame and shows the back object while the service popup is open.
        CheckShowAvatar(false);
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        SingletonPopup<ABIPlugins.UIService>.Instance.Show();
    }


    public void ClickStartpack()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);

        // In sale mode, the stored "ItemSale" index opens DialogSaleItem only when it lies between
        // 0 and maxPackSale minus 1.
        if (!isStart)
        {
            if (PlayerPrefs.GetInt("ItemSale", 0) >= 0 && PlayerPrefs.GetInt("ItemSale", 0) < maxPackSale)
            {
                SingletonPopup<ABIPlugins.DialogSaleItem>.Instance.Show(PlayerPrefs.GetInt("ItemSale", 0));
            }
        }
        else
        {
            // isStart was computed earlier, so "Pass3Days" may have been set since then; in that
            // case the full start-pack popup opens instead.
            if (PlayerPrefs.GetInt("Pass3Days", 0) == 1)
            {
                SingletonPopup<ABIPlugins.StartPackController>.Instance.Show();
            }
            else
            {
                // If the current start pack is already bought, the index moves forward and the
                // next pack is recommended; for example, a bought pack 2 leads to pack 3 being
                // shown.
                int indexStart = ItemManager.Instance.GetCurrentStartPack();
                if (PlayerPrefs.GetInt("StartPackNew" + indexStart.ToString(),0) == 1)
                {
                    ItemManager.Instance.SetCurrentStartPack();
                    indexStart += 1;
                }
                    SingletonPopup<ABIPlugins.UIRecommendStartpack>.Instance.Show(indexStart);
            }
        }
    }

    void ClickLeaderboard()
    {
        ItemManager.isLoginFBInvite = false;
        ItemManager.isHome = false;
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        // With the top-30 flag set, data is loaded before the scene. On the server path, a waiting
        // popup covers the global query, and then OnResultGlobal and OnResultCountry take over. On
        // the Firebase path, the scene loads only when the callback returns true. Without the
        // flag, the scene loads straight away.
        if (FirebaseManager.GEttop30)
        {
            if (TSingleton<GameContext>.Instance.usingAbiServerForGlobalLeaderboard)
            {
                SingletonPopup<UIWating>.Instance.Show();
                dataLeaderBoardGlobal.RequestLeaderBoardGlobal(OnResultGlobal, OnError);
            }
            else
            {
                TSingleton<FirebaseManager>.Instance.Gettop30scorebylive(callback =>
                {
                    Debug.Log(callback);
                    if (callback == true)
                    {
                        WaitScene.Instance.LoadScene("NewLeaderBoard");
                    }
                });
            }
        }
        else
        {
            WaitScene.Instance.LoadScene("NewLeaderBoard");
        }
    }

    public void ClickClan()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);

        // Clan access needs the feature flag, a campaign level of at least timeCheckPack, and a
        // stored "currentID". Without an ID, the player is asked to enter a name instead.
        if (GAMESTATE.isClan)
        {
            if (DecodeData.Get(GAMESTATE.LEVEL, 0) < timeCheckPack)
            {
                DialogConfirm.Instance.Show(TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue(Localization.LocalizationKey.msg_pass_x_lv_campaign_first, timeCheckPack, null), null, null, "Clan");
                return;
            }

            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("currentID")))
            {
                // The stored ID and name are copied into GAMESTATE, and chat is disconnected,
                // before InitClan starts the clan connection.
                GAMESTATE.user_id = PlayerPrefs.GetString("currentID");
                GAMESTATE.name = PlayerPrefs.GetString("NameUser", string.Empty);

                ChatHandler.Instance.Disconnected();
                DungRequestBehaviour.Instance.InitClan();

            }
            else
            {
                SingletonPopup<UIInputName>.Instance.Show();
                return;
            }
        }
        else
        {
            DialogConfirm.Instance.Show(TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue(Localization.LocalizationKey.msg_coming_soon));
        }
    }

    void ClickVip()
    {
        ItemManager.isHome = false;
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        WaitScene.Instance.LoadScene("Vip");
    }

    void ClickDailyTask()
    {
        ItemManager.isHome = false;
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        WaitScene.Instance.LoadScene("DailyTask");
    }

    void ClickUpgrade()
    {
        ItemManager.isHome = false;
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        // Only a value of 0 is raised to 1; any other stored value is left unchanged.
        if (ItemManager.clickUpgradeHome == 0)
        {
            ItemManager.clickUpgradeHome = 1;
        }
        WaitScene.Instance.LoadScene("Upgrade");
    }

    void ClickMultiplayer()
    {
        ItemManager.isReplayPvP = false;
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        ChatHandler.Instance.Disconnected();
        // The method stops when RoomManager.CheckConnection returns false; chat has already been
        // disconnected at that point.
        if (!RoomManager.CheckConnection())
            return;

        // If the PvP random-mode info is not loaded yet, a loading overlay covers the request, and
        // the scene loads only inside its callback.
        if (!TSingleton<PVPRandomModeController>.Instance.IsInitialize)
        {
            WaitScene.Instance.ShowLoading();
            AbiClientLib.RequestMananger.Instance.ReadPvPRandomInfoBehaviour.Request((isPvPRandom, isRadomPlaying, remainTime) =>
            {
                WaitScene.Instance.HideLoading();

                TSingleton<PVPRandomModeController>.Instance.Init(isRadomPlaying, remainTime);

                ItemManager.isHome = false;
                WaitScene.Instance.LoadScene("EndLessChose");
            });
        }
        else
        {
            ItemManager.isHome = false;
            WaitScene.Instance.LoadScene("EndLessChose");
        }
    }

    void ClickSingleplayer()
    {
        ChatHandler.Instance.Disconnected();
        ItemManager.isHome = false;
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        WaitScene.Instance.LoadScene("ChoseLevel");
    }

    void ClickCard()
    {
        ItemManager.isHome = false;
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        WaitScene.Instance.LoadScene("Card");
    }

    void ClickSpin()
    {
        CheckShowAvatar(false);
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        SingletonPopup<SpinController>.Instance.Show();
    }


    /// <summary>
    /// The back object and the avatar frame are always shown opposite each other.
    /// </summary>
    public void CheckShowAvatar(bool isShow)
    {
        backObj.SetActive(!isShow);
        avatarFrame.SetActive(isShow);
    }

    /// <summary>
    /// The Facebook avatar is downloaded only while logged in; otherwise imgAvatar keeps its
    /// current sprite.
    /// </summary>
    void SetAvatarFB()
    {
        if (FB.IsLoggedIn)
        {
            user = GAMESTATE.Us;
            FBAvatarDownloader.Instance.DownloadAvatar(imgAvatar, user.k);
        }
    }

    void ClickAvatar()
    {
        user = GAMESTATE.Us;
        Debug.Log(user.listSpaceShip);
        SingletonPopup<UIFriendLeaderboard>.Instance.Show(user, imgAvatar.sprite, true, "--", "--");
    }

    /// <summary>
    /// SetIconSale and ShowBestSale use these fields; ShowBestSale reads listShipSale[5] for pack
    /// 4, so the list needs six entries.
    /// </summary>
    public List<Sprite> listShipSale;
    public Sprite sprButtonSale;
    public Sprite sprShipDefault;
    public Image imgShipSale;
    /// <summary>
    /// Opens the best-sale popup for whichever pack CheckBestSalePack last chose.
    /// </summary>
    void ClickBestSale()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        SingletonPopup<ABIPlugins.UIBestSale>.Instance.Show(ItemManager.packBestSaling);
    }

    /// <summary>
    /// The first time a pack is shown while its "SaveDaySale" flag is 0, an expiry timestamp 20
    /// days ahead is written and the flag is set. CheckBestSalePack clears the flag when it settles
    /// on a pack, which starts a new 20-day window.
    /// </summary>
    void ShowBestSale(int targetPack)
    {
        if (PlayerPrefs.GetInt("SaveDaySale" + targetPack) == 0)
        {
            ItemManager.Instance.WriteTimestamp("TimeBestSale" + targetPack, TimeFromToGoogle.Instance.UtcNow().AddDays(20));
            PlayerPrefs.SetInt("SaveDaySale" + targetPack, 1);
        }
        // Within a fixed range of local day-of-year values, the Friday banner replaces the
        // per-pack banner. The range is read from DateTime.Now, not from the time source used
        // elsewhere.
        if (DateTime.Now.DayOfYear >= 326 && DateTime.Now.DayOfYear <= 329)
        {
            objBestSaleFriday.SetActive(true);
        }
        else
        {
            // Pack 4 also changes the sale ship image and the upgrade button. Packs with no case
            // here, such as 10, activate no banner but still switch the buttons below.
            switch (targetPack)
            {
                case 1:
                    objBestSaleCrystal.SetActive(true);
                    break;
                case 2:
                    objBestSaleGold.SetActive(true);
                    break;
                case 3:
                    objBestSaleTicket.SetActive(true);
                    break;
                case 4:
                    objBestSaleTerminator.SetActive(true);
                    imgShipSale.sprite = listShipSale[5];
                    btnUpgrade.GetComponent<Image>().sprite = sprButtonSale;
                    break;
                case 5:
                    objBestSaleEpic.SetActive(true);
                    break;
                case 6:
                    objBestSaleBall.SetActive(true);
                    break;
                case 7:
                    objBestSaleCrystal.SetActive(true);
                    break;
                case 8:
                    objBestSaleCrystal.SetActive(true);
                    break;
                case 9:
                    objBestSaleCrystal.SetActive(true);
                    break;
            }
        }
        btnFirsttime.gameObject.SetActive(false);
        btnBestSale.gameObject.SetActive(true);
        btnBestSale.onClick.AddListener(() => { ClickBestSale(); });
    }

    /// <summary>
    /// Waits half a second, then shows a plain "Done!" dialog.
    /// </summary>
    IEnumerator ShowDone()
    {
        yield return new WaitForSeconds(0.5f);
        DialogConfirm.Instance.Show("Done!");
    }

    /// <summary>
    /// Second step of the leaderboard chain: a successful global query triggers the country query.
    /// A failed result leaves the waiting popup open.
    /// </summary>
    private void OnResultGlobal(bool resuft)
    {
        if (resuft)
        {
            dataLeaderBoardCountry.RequestLeaderBoardCountry(OnResultCountry, OnError);
        }
    }

    /// <summary>
    /// Shared error handler for both leaderboard queries; it closes the waiting popup and passes
    /// the error text to it.
    /// </summary>
    void OnError(string error)
    {
        SingletonPopup<UIWating>.Instance.Hide(error, null);
    }

    /// <summary>
    /// Last step of the chain: the waiting popup closes and the scene loads only after the country
    /// query succeeds.
    /// </summary>
    void OnResultCountry(bool resuft)
    {
        if (resuft)
        {
            SingletonPopup<UIWating>.Instance.Hide();
            WaitScene.Instance.LoadScene("NewLeaderBoard");
        }
    }

    /// <summary>
    /// Walks through the packs in order. The ifs run one after another, so a single call can move
    /// from 1 to 2, 3, 4 and 5. At each stage, sub is the days left until that pack's stored
    /// expiry, measured as a day-of-year difference and clamped at 0. A missing timestamp defaults
    /// to now and gives 0. When 2 &lt;= sub &lt; timeCheckPack, the pack is still inside its window
    /// and is skipped. Otherwise the method settles on that pack and clears its "SaveDaySale" flag.
    /// </summary>
    private void CheckBestSalePack(int targetPack)
    {
        if (targetPack == 1)
        {
            countCheck++;
            timeBestSale = ItemManager.Instance.ReadTimestamp("TimeBestSale" + targetPack, TimeFromToGoogle.Instance.UtcNow().AddDays(0));
            int sub = timeBestSale.DayOfYear - TimeFromToGoogle.Instance.UtcNow().DayOfYear;
            Debug.Log(sub + " " + TimeFromToGoogle.Instance.UtcNow().DayOfYear);

            if (sub < 0)
            {
                sub = 0;
            }

            // && binds tighter than ||, so pack 1 is also skipped whenever CheckCrystal(1500) is
            // true, whatever its days. For example, an expiry five days away gives sub 5, and the
            // check moves on to pack 2. An expiry tomorrow gives sub 1, so pack 1 is kept.
            if (sub < timeCheckPack && sub >= 2 || GoldInapp.Instance.CheckCrystal(1500))
            {
                targetPack += 1;
                Debug.Log(targetPack);
            }
            else
            {
                // When pack 1 is kept, the user's purchase group can swap it: group 1 gives pack
                // 7, group 2 gives pack 1, group 3 gives pack 10 and group 4 gives pack 9. Any
                // other group keeps pack 1. None of the swapped values match the stages below.
                switch (ItemManager.Instance.GetGroupUserInapp())
                {
                    case 1:
                        targetPack = 7;
                        break;
                    case 2:
                        targetPack = 1;
                        break;
                    case 3:
                        targetPack = 10;
                        break;
                    case 4:
                        targetPack = 9;
                        break;
                }
                ItemManager.packBestSaling = targetPack;
                PlayerPrefs.SetInt("SaveDaySale" + targetPack, 0);
            }
        }

        // Pack 2 is never chosen here; it always moves on to pack 3.
        if (targetPack == 2)
        {
            targetPack += 1;
        }

        if (targetPack == 3)
        {
            countCheck++;
            timeBestSale = ItemManager.Instance.ReadTimestamp("TimeBestSale" + targetPack, TimeFromToGoogle.Instance.UtcNow().AddDays(0));
            int sub = timeBestSale.DayOfYear - TimeFromToGoogle.Instance.UtcNow().DayOfYear;
            Debug.Log(sub + " " + TimeFromToGoogle.Instance.UtcNow().DayOfYear);

            if (sub < 0)
            {
                sub = 0;
            }
            if (sub < timeCheckPack && sub >= 2)
            {
                targetPack += 1;
                Debug.Log(targetPack);
            }
            else
            {
                ItemManager.packBestSaling = targetPack;
                PlayerPrefs.SetInt("SaveDaySale" + targetPack, 0);
            }
        }

        if (targetPack == 4)
        {
            countCheck++;
            timeBestSale = ItemManager.Instance.ReadTimestamp("TimeBestSale" + targetPack, TimeFromToGoogle.Instance.UtcNow().AddDays(0));
            int sub = timeBestSale.DayOfYear - TimeFromToGoogle.Instance.UtcNow().DayOfYear;
            Debug.Log(sub + " " + TimeFromToGoogle.Instance.UtcNow().DayOfYear);

            if (sub < 0)
            {
                sub = 0;
            }
            // Pack 4 is also skipped when the ship slot 9 pref decodes to 1, whatever its days.
            if (sub < timeCheckPack && sub >= 2 || DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(9), 0) == 1)
            {
                targetPack += 1;
                Debug.Log(targetPack);
            }
            else
            {
                ItemManager.packBestSaling = targetPack;
                PlayerPrefs.SetInt("SaveDaySale" + targetPack, 0);
            }
        }

        if (targetPack == 5)
        {
            countCheck++;
            timeBestSale = ItemManager.Instance.ReadTimestamp("TimeBestSale" + targetPack, TimeFromToGoogle.Instance.UtcNow().AddDays(0));
            // A day-of-year difference across a year change can be negative. For example, an
            // expiry on day 3 next year seen from day 360 gives -357, which is clamped to 0 and
            // makes the pack be kept.
            int sub = timeBestSale.DayOfYear - TimeFromToGoogle.Instance.UtcNow().DayOfYear;
            Debug.Log(sub + " " + TimeFromToGoogle.Instance.UtcNow().DayOfYear);

            if (sub < 0)
            {
                sub = 0;
            }
            // When pack 5 is still in its window, the rotation wraps to pack 1 and starts again,
            // as long as countCheck is at most 4. Past that, it settles on pack 1 without clearing
            // that pack's "SaveDaySale" flag.
            if (sub < timeCheckPack && sub >= 2)
            {
                targetPack = 1;
                Debug.Log(targetPack);
                if (countCheck <= 4)
                {
                    CheckBestSalePack(targetPack);
                }
                else
                {
                    ItemManager.packBestSaling = targetPack;
                    Debug.Log("End:" + targetPack);
                    return;
                }
            }
            else
            {
                PlayerPrefs.SetInt("SaveDaySale" + targetPack, 0);
                ItemManager.packBestSaling = targetPack;
            }
        }
    }
    #region Test Pack Sale
    /// <summary>
    /// Simulates days 20 to 39 of play. "DayTotalPlay" starts at 19 and rises by one on each pass.
    /// Each day draws a random sale pack, shows it under the same three-showing limit as
    /// ActiveSalePack, and logs an error for any pack that has hit the limit.
    /// </summary>
    private void TestPackSale()
    {
        PlayerPrefs.SetInt("DayTotalPlay", 19);
        for (int i = timeCheckPack; i < 40; i++)
        {
            PlayerPrefs.SetInt("DayTotalPlay", ItemManager.Instance.GetDayTotalPlay() + 1);
            ItemManager.showedPack = ItemManager.Instance.GetSalePackRandom();
            if (ItemManager.Instance.GetCountSaleShow((int)ItemManager.showedPack) < 3)
            {
                SingletonPopup<ABIPlugins.DialogSaleItem>.Instance.ShowRandom(() =>
                {

                });
                // set number of disabled sale
                if (ItemManager.showedPack != SalePackType.X2InappCrystal)
                {
                    ItemManager.Instance.SetCountSaleShow((int)ItemManager.showedPack, false);//add number of show per day
                }
            }
            else
            {
                Debug.LogError("Sale day:" + ItemManager.Instance.GetDayTotalPlay() + " -- Disable:" + ItemManager.showedPack);
            }
        }
    }

    /// <summary>
    /// Same simulation over days 1 to 100, but using the not-sale showing counters, with ShowRandom
    /// given false.
    /// </summary>
    private void TestPackNotSale()
    {
        PlayerPrefs.SetInt("DayTotalPlay", 0);
        for (int i = 0; i < 100; i++)
        {
            PlayerPrefs.SetInt("DayTotalPlay", ItemManager.Instance.GetDayTotalPlay() + 1);
            ItemManager.showedPack = ItemManager.Instance.GetSalePackRandom();
            if (ItemManager.Instance.GetCountNotSaleShow((int)ItemManager.showedPack) < 3)
            {
                SingletonPopup<ABIPlugins.DialogSaleItem>.Instance.ShowRandom(() =>
                {

                }, false);
                // set number of disabled sale
                if (ItemManager.showedPack != SalePackType.X2InappCrystal)
                {
                    ItemManager.Instance.SetCountNotSaleShow((int)ItemManager.showedPack, false);//add number of show per day
                }
            }
            else
            {
                Debug.LogError("Sale day:" + ItemManager.Instance.GetDayTotalPlay() + " -- Disable:" + ItemManager.showedPack);
            }
        }
    }
    #endregion
}
