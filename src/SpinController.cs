/*
 * Runs a popup with two tabs: a lucky wheel and a chest panel. The spin count is kept in
 * PlayerPrefs under "NumSpin". Buying with gold, watching a rewarded video or taking the timed
 * free spin each add one spin and then call ClickSpin straight away. ClickSpin uses up a spin,
 * picks a weighted segment index and tweens the wheel; EndRotate grants that segment's reward when
 * the tween ends. HomeController.isSpinning is true while the wheel turns, and the click handlers
 * check it to block tab changes, closing and more spins. Update polls PlayerPrefs flags and
 * ItemManager.secFreeSpin every frame to drive the badges and the free-spin countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup singleton for the spin wheel and chest tabs. Start picks the wheel (normal or VIP) once,
/// and that choice sets both the gold cost and the reward table used by ClickSpin and EndRotate.
/// </summary>
public class SpinController : SingletonPopup<SpinController>
{
    public GameObject panelSpin;
    public GameObject panelChest;
    public Button btnTabSpin;
    public Button btnTabChest;

    public Sprite sprTabEnable;
    public Sprite sprTabDisable;

    public GameObject aboutSpin;

    public Transform spinTrans;
    public Transform bgSpin;
    public Button btnClose;
    public Button btnSpin;
    public Text txtNumSpin;
    public Button btnGoldSpin;
    public Button btnFreeSpin;
    public GameObject btnDisableFree;
    public Button btnVideoAds;
    public Sprite sprDisableVideo;
    public Sprite sprEnableVideo;

    public GameObject objTime;
    /// <summary>
    /// One-based wheel segment from 1 to 14. ClickSpin picks it before the tween starts, and
    /// EndRotate reads it when the tween ends to grant the reward and log it to analytics.
    /// </summary>
    private int indexQuay = 1;
    private bool isCheckNoti = true;
    public Text coutDownFree;
    public Text txtFree;

    public GameObject notiFree;
    public GameObject notiFreeVideo;

    public Animator animIconSpin;

    public GameObject btnAbout;
    public GameObject aboutNormal;
    public GameObject aboutVip;
    public GameObject bgSpinNormal;
    public GameObject bgSpinVip;

    /// <summary>
    /// Mirrors PlayerPrefs "NumSpin". Each change in this class writes the new value back and
    /// refreshes txtNumSpin as "x" followed by the count.
    /// </summary>
    public int numSpin = 0;

    private bool checkAds = false;
    private bool isRunTime = false;

    public GameObject noticeSpin;
    public GameObject noticeChest;

    /// <summary>
    /// End times for the two chest countdowns. Update rebuilds them from PlayerPrefs on every
    /// frame, so they are never kept between frames.
    /// </summary>
    private DateTime normalChestCountDownEnd;
    private DateTime epicChestCountDownEnd;
    private TimeSpan countDownNormal;
    private TimeSpan countDownEpic;
    /// <summary>
    /// Gold price of one bought spin, set in Start: 4000 or 5000 on the VIP wheel, 2000 or 2500 on
    /// the normal wheel, with the lower price when vip is above 4.
    /// </summary>
    private int costSpin;

    public RectTransform rectTrans;

    // Use this for initialization
    void Start()
    {
        if (ItemManager.isIphoneX)
        {
            // Moves the panel down by 60 local units when ItemManager.isIphoneX is set.
            rectTrans.localPosition = rectTrans.localPosition - new Vector3(0, 60, 0);
        }

        // Marks the home screen as left and this screen as open, and hides the avatar. OnDestroy
        // reverses all three, so the flags stay paired with the popup's lifetime.
        ItemManager.isHome = false;
        ItemManager.isSpinChest = true;
        Singleton<HomeController>.Instance.CheckShowAvatar(false);

        btnTabSpin.onClick.AddListener(ClickTabSpin);
        btnTabChest.onClick.AddListener(ClickTabChest);

        // Restores the spin count; a missing key gives 0, which shows "x0".
        numSpin = PlayerPrefs.GetInt("NumSpin", 0);
        txtNumSpin.text = "x" + numSpin;

        btnVideoAds.onClick.AddListener(() =>
        {
            ClickVideoAds();
        });

        btnFreeSpin.onClick.AddListener(() =>
        {
            ClickFree();
        });

        btnGoldSpin.onClick.AddListener(() =>
        {
            ClickGold();
        });

        btnClose.onClick.AddListener(() =>
        {
            ClickClose();
        });

        btnSpin.onClick.AddListener(() =>
        {
            ClickSpin();
        });

        // Resets the scale first so the yoyo tween always starts from full size. It then swings x
        // and y between 1 and 0.7, one second per leg, for 1000 loops.
        spinTrans.localScale = Vector3.one;
        spinTrans.DOScale(new Vector3(0.7f, 0.7f, 0), 1f).SetLoops(1000, LoopType.Yoyo).SetEase(Ease.InOutQuad);

        txtFree.text = LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.btn_free);

        // ClaimVideoNew 0 (also the default) means the video spin is still available, and 1 means
        // it was used. FreeSpinDone sets it to 1, and Update sets it back to 0 when the free
        // countdown ends.
        if (PlayerPrefs.GetInt("ClaimVideoNew", 0) == 0)
        {
            btnVideoAds.GetComponent<Image>().sprite = sprEnableVideo;
            notiFreeVideo.SetActive(true);

            Singleton<AnalysticManager>.Instance.VideoPopupShow("FreeSpin");
        }
        else
        {
            btnVideoAds.GetComponent<Image>().sprite = sprDisableVideo;
            notiFreeVideo.SetActive(false);
        }

        // CheckFreeNew 1 means the free spin is ready; here a missing key also counts as ready.
        // ClickFree sets it to 0 and Update sets it back to 1, and it toggles the disabled
        // overlay, the badge and the timer.
        if (PlayerPrefs.GetInt("CheckFreeNew", 1) == 1)
        {
            btnDisableFree.SetActive(false);
            notiFree.SetActive(true);
            objTime.gameObject.SetActive(false);
        }
        else
        {
            btnDisableFree.SetActive(true);
            objTime.gameObject.SetActive(true);
            notiFree.SetActive(false);
        }

        // Turns the normal wheel off first, so only one of the two wheel backgrounds ends up
        // active. ClickSpin and EndRotate later test bgSpinVip.activeInHierarchy to choose their
        // tables. For example, combat power 200000 with vip 5 gives the VIP wheel at a cost of
        // 4000.
        bgSpinNormal.SetActive(false);
        if (ItemManager.combatPower > 150000)
        {
            bgSpinVip.SetActive(true);
            aboutVip.SetActive(true);
            if (ItemManager.vip>4)
            {
                costSpin = 4000;
            }
            else
            {
                costSpin = 5000;
            }
        }
        else
        {
            bgSpinNormal.SetActive(true);
            aboutNormal.SetActive(true);
            if (ItemManager.vip > 4)
            {
                costSpin = 2000;
            }
            else
            {
                costSpin = 2500;
            }
        }
        // The "n0" format adds digit grouping and no decimals, so 5000 shows as "5,000" in
        // cultures that use commas.
        btnGoldSpin.GetComponentInChildren<Text>().text = costSpin.ToString("n0");

        // Another screen can ask for the chest tab by setting isGoChest. The flag is cleared after
        // one use, and the tab switch is skipped if a spin is running.
        if (DailyQuestManager.isGoChest)
        {
            ClickTabChest();
            DailyQuestManager.isGoChest = false;
        }
    }

    private void OnDestroy()
    {
        // Restores the flags and avatar that Start changed, as soon as the popup object is
        // destroyed.
        ItemManager.isSpinChest = false;
        ItemManager.isHome = true;
        Singleton<HomeController>.Instance.CheckShowAvatar(true);
    }

    private void ClickTabSpin()
    {
        // Unlike the chest tab, switching back to the spin tab has no isSpinning check.
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);

        btnTabSpin.GetComponent<Image>().sprite = sprTabEnable;
        btnTabChest.GetComponent<Image>().sprite = sprTabDisable;

        panelSpin.SetActive(true);
        panelChest.SetActive(false);
    }

    private void ClickTabChest()
    {
        // Leaving the wheel while it turns is blocked, so the spin panel stays visible until
        // EndRotate runs.
        if (Singleton<HomeController>.Instance.isSpinning)
        {
            return;
        }

        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);

        btnTabSpin.GetComponent<Image>().sprite = sprTabDisable;
        btnTabChest.GetComponent<Image>().sprite = sprTabEnable;

        panelSpin.SetActive(false);
        panelChest.SetActive(true); ;
    }

    public void Show()
    {
        // Calls the inherited Show overload with null, giving callers a parameterless way to open
        // the popup.
        Show(null);
    }

    /// <summary>
    /// Runs every frame. It recomputes both chest countdowns from stored timestamps, toggles the
    /// badges and, while a free-spin countdown is active, formats it and resets the offers when it
    /// ends.
    /// </summary>
    private void Update()
    {
        // ReadTimestamp returns the default of Now when no timestamp is stored, so that countdown
        // works out to zero and the chest counts as ready. AddSeconds(0) leaves the time
        // unchanged.
        normalChestCountDownEnd = ReadTimestamp("CountDownNormalChest",
            Singleton<TimeFromToGoogle>.Instance.Now().AddSeconds(0));
        countDownNormal = normalChestCountDownEnd -
                        Singleton<TimeFromToGoogle>.Instance.Now();

        epicChestCountDownEnd = ReadTimestamp("CountDownEpicChest",
            Singleton<TimeFromToGoogle>.Instance.Now().AddSeconds(0));
        countDownEpic = epicChestCountDownEnd -
                        Singleton<TimeFromToGoogle>.Instance.Now();

        // The chest badge shows if either chest type has finished its countdown and the player
        // holds at least one chest of that type.
        if ((countDownNormal.TotalSeconds <= 0 && Singleton<ItemManager>.Instance.GetNormalChest() > 0) ||
            (countDownEpic.TotalSeconds <= 0 && Singleton<ItemManager>.Instance.GetEpicChest() > 0))
        {
            noticeChest.SetActive(true);
        }
        else
        {
            noticeChest.SetActive(false);
        }

        // The spin badge hides only while the free countdown is running and the video spin is
        // already used. If either offer is available, the badge shows.
        if (Singleton<ItemManager>.Instance.secFreeSpin > 0 && PlayerPrefs.GetInt("ClaimVideoNew", 0) == 1)
        {
            noticeSpin.SetActive(false);
        }
        else
        {
            noticeSpin.SetActive(true);
        }

        // ClickFree sets IsCountSpin to 1 when a countdown starts. The reset branch below sets it
        // back to 0, so that branch runs once per countdown.
        if (PlayerPrefs.GetInt("IsCountSpin", 0) == 1)
        {
            if (Singleton<ItemManager>.Instance.secFreeSpin > 0)
            {
                // Builds mm:ss by hand with integer division and remainder, adding a leading zero
                // where needed. For example, 605 gives 10 and 5, shown as "10:05"; 125 gives
                // "02:05"; 3600 gives "60:00", because minutes are never wrapped into hours.
                if (Singleton<ItemManager>.Instance.secFreeSpin / 60 >= 10)
                {
                    if (Singleton<ItemManager>.Instance.secFreeSpin % 60 >= 10)
                    {
                        coutDownFree.text = Singleton<ItemManager>.Instance.secFreeSpin / 60 + ":" + Singleton<ItemManager>.Instance.secFreeSpin % 60;
                    }
                    else
                    {
                        coutDownFree.text = Singleton<ItemManager>.Instance.secFreeSpin / 60 + ":0" + Singleton<ItemManager>.Instance.secFreeSpin % 60;
                    }
                }
                else
                {
                    if (Singleton<ItemManager>.Instance.secFreeSpin % 60 >= 10)
                    {
                        coutDownFree.text = "0" + Singleton<ItemManager>.Instance.secFreeSpin / 60 + ":" + Singleton<ItemManager>.Instance.secFreeSpin % 60;
                    }
                    else
                    {
                        coutDownFree.text = "0" + Singleton<ItemManager>.Instance.secFreeSpin / 60 + ":0" + Singleton<ItemManager>.Instance.secFreeSpin % 60;
                    }
                }

                // This check is repeated on every frame of the countdown. After ClickFree the flag
                // is 0, so the disabled overlay stays on and the free badge stays off.
                if (PlayerPrefs.GetInt("CheckFreeNew", 0) == 0)
                {
                    btnDisableFree.SetActive(true);
                    notiFree.SetActive(false);
                }
                else
                {
                    btnDisableFree.SetActive(false);
                    notiFree.SetActive(true);
                }
            }
            else
            {
                // The countdown reached zero. This branch restores the free spin and the video
                // spin together, logs that the video offer was shown, and clears IsCountSpin so
                // the reset is not repeated on later frames.
                objTime.gameObject.SetActive(false);
                PlayerPrefs.SetInt("CheckFreeNew", 1);
                btnDisableFree.SetActive(false);
                notiFree.SetActive(true);

                PlayerPrefs.SetInt("ClaimVideoNew", 0);
                btnVideoAds.GetComponent<Image>().sprite = sprEnableVideo;
                notiFreeVideo.SetActive(true);

                Singleton<AnalysticManager>.Instance.VideoPopupShow("FreeSpin");

                PlayerPrefs.SetInt("IsCountSpin", 0);
            }
        }
    }

    private void ClickGold()
    {
        // Buying is blocked while the wheel turns, so gold is never taken for a spin that cannot
        // start yet.
        if (Singleton<HomeController>.Instance.isSpinning)
        {
            return;
        }

        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        // When CheckGold accepts costSpin, the price is taken off as a negative UpdateGold amount
        // and one spin is added. ClickSpin then uses it at once, so the shown count ends where it
        // began.
        if (Singleton<GoldInapp>.Instance.CheckGold(costSpin))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-costSpin, SpendGold.Spin);
            numSpin++;
            PlayerPrefs.SetInt("NumSpin", numSpin);
            txtNumSpin.text = "x" + numSpin;
            ShowAnimIconSpin();

            ClickSpin();
        }
        else
        {
            // When gold is short, a confirm dialog opens, and its callback opens DialogInapp with
            // argument 0.
            SingletonPopup<DialogConfirm>.Instance.Show(LocalizationManager.Instance.GetLocalizedValue(
                    LocalizationKey.msg_not_enough_gold),
                () =>
                {
                    SingletonPopup<DialogInapp>.Instance.Show(0);
                });
        }
    }

    void ShowAnimIconSpin()
    {
        animIconSpin.SetTrigger("StartScale");
    }

    private void ClickVideoAds()
    {
        // Unlike the other handlers, this one plays no click sound. It acts only while
        // ClaimVideoNew is 0.
        if (Singleton<HomeController>.Instance.isSpinning)
        {
            return;
        }

        if (PlayerPrefs.GetInt("ClaimVideoNew", 0) == 0)
        {
            Singleton<ItemManager>.Instance.SetCountClickVideoReward();
            // FreeSpinDone() only creates the iterator; as with any C# iterator, none of its body
            // runs until AdmobManager iterates it. So the reward is granted only through the ad
            // manager's handling.
            TSingleton<AdmobManager>.Instance.ShowVideo(FreeSpinDone());

            Singleton<AnalysticManager>.Instance.VideoPopupClick("FreeSpin");
        }
    }

    IEnumerator FreeSpinDone()
    {
        // Yields once before granting the spin.
        yield return new WaitForSeconds(0);

        Singleton<AnalysticManager>.Instance.VideoWatched("FreeSpin");

        btnVideoAds.GetComponent<Image>().sprite = sprDisableVideo;
        notiFreeVideo.SetActive(false);

        // Marks the video spin as used until Update's countdown reset sets the flag back to 0. It
        // then adds one spin and spends it through ClickSpin, like the gold path.
        PlayerPrefs.SetInt("ClaimVideoNew", 1);
        numSpin++;
        PlayerPrefs.SetInt("NumSpin", numSpin);
        txtNumSpin.text = "x" + numSpin;
        ShowAnimIconSpin();
        ClickSpin();
    }

    private void ClickFree()
    {
        if (Singleton<HomeController>.Instance.isSpinning)
        {
            return;
        }

        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);

        // A free spin is allowed only when no countdown is left. The new countdown is 30 minutes
        // (1800 s) when vip is above 1, and 60 minutes (3600 s) otherwise.
        if (Singleton<ItemManager>.Instance.secFreeSpin <= 0)
        {
            if (ItemManager.vip > 1)
            {
                Singleton<ItemManager>.Instance.secFreeSpin = 60 * 30;
            }
            else
            {
                Singleton<ItemManager>.Instance.secFreeSpin = 60 * 60;
            }

            // Turns on Update's countdown display and its reset at zero.
            PlayerPrefs.SetInt("IsCountSpin", 1);

            numSpin++;
            PlayerPrefs.SetInt("NumSpin", numSpin);
            txtNumSpin.text = "x" + numSpin;
            ShowAnimIconSpin();

            // Sets the free offer to used and shows the timer until Update restores it.
            PlayerPrefs.SetInt("CheckFreeNew", 0);
            objTime.gameObject.SetActive(true);

            ClickSpin();
        }
    }

    private void ClickClose()
    {
        // Closing is blocked while the wheel turns, so EndRotate always finds the popup still
        // present to grant the reward.
        if (Singleton<HomeController>.Instance.isSpinning) {
            return;
        }

        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        // Hide is inherited from SingletonPopup; once the popup object is destroyed, OnDestroy
        // restores the home flags.
        Hide();
    }

    /// <summary>
    /// Uses up one spin and starts the wheel tween. It is called by the spin button and at the end
    /// of the gold, video and free paths, after each of them adds a spin.
    /// </summary>
    public void ClickSpin()
    {
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);

        // With no spins left, it shows the out-of-turns message and returns before changing any
        // count, achievement or flag.
        if (numSpin < 1)
        {
            SingletonPopup<DialogConfirm>.Instance.Show(LocalizationManager.Instance.GetLocalizedValue(
                    LocalizationKey.msg_out_of_turn),
                null);
            return;
        }

        // Counts the roll for achievements before the result is known.
        AchivermentManager.timesRollLuckySpin++;
        Singleton<AchivermentManager>.Instance.UpdateData();

        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_SPIN, false);

        numSpin--;
        PlayerPrefs.SetInt("NumSpin", numSpin);
        txtNumSpin.text = "x" + numSpin;

        // Hides the spin button until EndRotate shows it again, so the button cannot start a
        // second tween over the first.
        btnSpin.gameObject.SetActive(false);

        // Uses the wheel picked in Start: the normal table when the VIP background is inactive.
        if (!bgSpinVip.activeInHierarchy)
        {
            // Random.Range with ints leaves out the upper bound, so rndQuay is 0 to 321. The
            // cumulative thresholds give weights 10,15,6,12,12,20,30,60,20,60,15,30,12 for indices
            // 1 to 13, which sum to 302, and index 14 takes the remaining 20. For example, rndQuay
            // 100 falls between 75 and 105, so it picks index 7; indices 8 and 10 each have
            // 60/322, about 18.6%.
            int rndQuay = UnityEngine.Random.Range(0, 322);

            if (rndQuay < 10)
            {
                indexQuay = 1;
            }
            else if (rndQuay < 10 + 15)
            {
                indexQuay = 2;
            }
            else if (rndQuay < 10 + 15 + 6)
            {
                indexQuay = 3;
            }
            else if (rndQuay < 10 + 15 + 6 + 12)
            {
                indexQuay = 4;
            }
            else if (rndQuay < 10 + 15 + 6 + 12 + 12)
            {
                indexQuay = 5;
            }
            else if (rndQuay < 10 + 15 + 6 + 12 + 12 + 20)
            {
                indexQuay = 6;
            }
            else if (rndQuay < 10 + 15 + 6 + 12 + 12 + 20 + 30)
            {
                indexQuay = 7;
            }
            else if (rndQuay < 10 + 15 + 6 + 12 + 12 + 20 + 30 + 60)
            {
                indexQuay = 8;
            }
            else if (rndQuay < 10 + 15 + 6 + 12 + 12 + 20 + 30 + 60 + 20)
            {
                indexQuay = 9;
            }
            else if (rndQuay < 10 + 15 + 6 + 12 + 12 + 20 + 30 + 60 + 20 + 60)
            {
                indexQuay = 10;
            }
            else if (rndQuay < 10 + 15 + 6 + 12 + 12 + 20 + 30 + 60 + 20 + 60 + 15)
            {
                indexQuay = 11;
            }
            else if (rndQuay < 10 + 15 + 6 + 12 + 12 + 20 + 30 + 60 + 20 + 60 + 15 + 30)
            {
                indexQuay = 12;
            }
            else if (rndQuay < 10 + 15 + 6 + 12 + 12 + 20 + 30 + 60 + 20 + 60 + 15 + 30 + 12)
            {
                indexQuay = 13;
            }
            else
            {
                indexQuay = 14;
            }

            // Each segment spans 25.714 degrees, about 360/14. The target z angle is the segment's
            // angle minus 4 or 5 full turns, since Range(4, 6) gives 4 or 5. For example, index 3
            // with 4 turns aims at 51.428 − 1440 = −1388.572. FastBeyond360 makes the full turns
            // actually play over 5 seconds, and OutSine slows the wheel near the end.
            bgSpin.DORotate(
                    new Vector3(0,
                        0,
                        (indexQuay - 1) * 25.714f - 360f * UnityEngine.Random.Range(4, 6)),
                    5, RotateMode.FastBeyond360).SetEase(Ease.OutSine)
                .OnComplete(EndRotate);
        }
        else
        {
            // VIP table: rndQuay is 0 to 348. The weights 12,30,24,24,15,12,30,40,24,8,20,30,40
            // cover indices 1 to 13 and sum to 309, leaving 40 for index 14. For example, rndQuay
            // 300 is at least 269 and below 309, so it picks index 13.
            int rndQuay = UnityEngine.Random.Range(0, 349);
            if (rndQuay < 12)
            {
                indexQuay = 1;
            }
            else if (rndQuay < 12 + 30)
            {
                indexQuay = 2;
            }
            else if (rndQuay < 12 + 30 + 24)
            {
                indexQuay = 3;
            }
            else if (rndQuay < 12 + 30 + 24 + 24)
            {
                indexQuay = 4;
            }
            else if (rndQuay < 12 + 30 + 24 + 24 + 15)
            {
                indexQuay = 5;
            }
            else if (rndQuay < 12 + 30 + 24 + 24 + 15 + 12)
            {
                indexQuay = 6;
            }
            else if (rndQuay < 12 + 30 + 24 + 24 + 15 + 12 + 30)
            {
                indexQuay = 7;
            }
            else if (rndQuay < 12 + 30 + 24 + 24 + 15 + 12 + 30 + 40)
            {
                indexQuay = 8;
            }
            else if (rndQuay < 12 + 30 + 24 + 24 + 15 + 12 + 30 + 40 + 24)
            {
                indexQuay = 9;
            }
            else if (rndQuay < 12 + 30 + 24 + 24 + 15 + 12 + 30 + 40 + 24 + 8)
            {
                indexQuay = 10;
            }
            else if (rndQuay < 12 + 30 + 24 + 24 + 15 + 12 + 30 + 40 + 24 + 8 + 20)
            {
                indexQuay = 11;
            }
            else if (rndQuay < 12 + 30 + 24 + 24 + 15 + 12 + 30 + 40 + 24 + 8 + 20 + 30)
            {
                indexQuay = 12;
            }
            else if (rndQuay < 12 + 30 + 24 + 24 + 15 + 12 + 30 + 40 + 24 + 8 + 20 + 30 + 40)
            {
                indexQuay = 13;
            }
            else
            {
                indexQuay = 14;
            }

            // Same angle formula as the normal wheel, but this tween rotates the VIP background's
            // transform instead of bgSpin.
            bgSpinVip.transform.DORotate(
                    new Vector3(0,
                        0,
                        (indexQuay - 1) * 25.714f - 360f * UnityEngine.Random.Range(4, 6)),
                    5, RotateMode.FastBeyond360).SetEase(Ease.OutSine)
                .OnComplete(EndRotate);
        }
        // Set after the tween is created. The guarded handlers block other actions until EndRotate
        // clears the flag.
        Singleton<HomeController>.Instance.isSpinning = true;
        Debug.Log("A");
    }

    /// <summary>
    /// Tween completion callback. It clears the spinning state, logs indexQuay, plays the success
    /// sound, grants the reward for indexQuay from the table of the active wheel, and shows the
    /// spin button again.
    /// </summary>
    public void EndRotate()
    {
        DailyQuestManager.UpdateData(1, TypeDailyQuest.OTHER, 30);

        Singleton<HomeController>.Instance.isSpinning = false;

        Singleton<AnalysticManager>.Instance.Spin(indexQuay);

        // Stops the spin sound still playing from ClickSpin before the success sound plays.
        Singleton<SoundManager>.Instance.StopSoundUI();
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_DAILYTASK_SUCCESS, false);

        // Only the gold cases replace this with their amount.
        string txtReward = LocalizationManager.Instance.GetLocalizedValue("msg_") + " x1";
        // Takes the same branch as ClickSpin by testing the same active state. The reward table
        // therefore matches the weight table only if the VIP background's state does not change
        // during the 5-second tween.
        if (!bgSpinVip.activeInHierarchy)
        {
            switch (indexQuay)
            {
                case 1:
                    // Spaceship rewards add one to a PlayerPrefs counter and show the item through
                    // UIRewardAll, which takes parallel arrays of ids and counts.
                    PlayerPrefs.SetInt("NumSpaceship8", PlayerPrefs.GetInt("NumSpaceship8", 0) + 1);

                    var idSpaShipRw1 = new[] { 14 };
                    var numSpaShipRw1 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idSpaShipRw1, numSpaShipRw1);

                    break;
                case 2:
                    // Consumable rewards raise a static ItemManager counter and then call the
                    // matching UpdateNum method with false.
                    ItemManager.numBoom++;
                    Singleton<ItemManager>.Instance.UpdateNumBoom(false);
                    
                    var idPowerBoomRw2 = new[] {7};
                    var numPowerBoomRw2 = new[] {1};
                    UIRewardAll.instance.ShowItem(idPowerBoomRw2, numPowerBoomRw2);

                    break;
                case 3:
                    // Gold rewards credit the amount with the Spin source and show the same amount
                    // in the reward UI.
                    Singleton<GoldInapp>.Instance.UpdateGold(10000, CollectGold.Spin);
                    txtReward = LocalizationManager.Instance.GetLocalizedValue("msg_") + " 10000";
                        
                    UIRewardAll.instance.ShowGold(10000);
                        
                    break;
                case 4:
                    ItemManager.numLife++;
                    Singleton<ItemManager>.Instance.UpdateNumLife(false);
                    
                    var idPowerLifeRw4 = new[] { 6 };
                    var numPowerLifeRw4 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idPowerLifeRw4, numPowerLifeRw4);
                        
                    break;
                case 5:
                    PlayerPrefs.SetInt("NumSpaceship7", PlayerPrefs.GetInt("NumSpaceship7", 0) + 1);
                    
                    var idSpaShipRw5 = new[] { 13 };
                    var numSpaShipRw5 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idSpaShipRw5, numSpaShipRw5);

                    break;
                case 6:
                    Singleton<GoldInapp>.Instance.UpdateGold(3000, CollectGold.Spin);
                    txtReward = LocalizationManager.Instance.GetLocalizedValue("msg_") + " 3000";
                    
                    UIRewardAll.instance.ShowGold(3000);
                        
                    break;
                case 7:
                    PlayerPrefs.SetInt("NumSpaceship4", PlayerPrefs.GetInt("NumSpaceship4", 0) + 1);
                    
                    var idSpaShipRw7 = new[] { 10 };
                    var numSpaShipRw7 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idSpaShipRw7, numSpaShipRw7);

                    break;
                case 8:
                    ItemManager.numPower++;
                    Singleton<ItemManager>.Instance.UpdateNumPower(false);
                    
                    var idPowerRw8 = new[] {3};
                    var numPowerRw8 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idPowerRw8, numPowerRw8);

                    break;
                case 9:
                    PlayerPrefs.SetInt("NumSpaceship5", PlayerPrefs.GetInt("NumSpaceship5", 0) + 1);
                    
                    var idSpaShipRw9 = new[] { 11 };
                    var numSpaShipRw9 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idSpaShipRw9, numSpaShipRw9);

                    break;
                case 10:
                    Singleton<GoldInapp>.Instance.UpdateGold(1000, CollectGold.Spin);
                    txtReward = LocalizationManager.Instance.GetLocalizedValue("msg_") + " 1000";
                    
                    UIRewardAll.instance.ShowGold(1000);
                        
                    break;
                case 11:
                    PlayerPrefs.SetInt("NumSpaceship6", PlayerPrefs.GetInt("NumSpaceship6", 0) + 1);
                    
                    var idSpaShipRw11 = new[] { 12 };
                    var numSpaShipRw11 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idSpaShipRw11, numSpaShipRw11);

                    break;
                case 12:
                    ItemManager.numSuper++;
                    Singleton<ItemManager>.Instance.UpdateNumSuper(false);
                    
                    var idPowerRw12 = new[] {4};
                    var numPowerRw12 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idPowerRw12, numPowerRw12);

                    break;
                case 13:
                    Singleton<GoldInapp>.Instance.UpdateGold(5000, CollectGold.Spin);
                    txtReward = LocalizationManager.Instance.GetLocalizedValue("msg_") + " 5000";
                    
                    UIRewardAll.instance.ShowGold(5000);
                        
                    break;
                case 14:
                    ItemManager.numShield++;
                    Singleton<ItemManager>.Instance.UpdateNumShield(false);
                    
                    var idPowerRw14 = new[] {5};
                    var numPowerRw14 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idPowerRw14, numPowerRw14);

                    break;
            }
        }
        else
        {
            // The VIP table gives different rewards at the same indices. Some grant more than one
            // unit: index 8 gives 3 power, 12 gives 2 super, and 10 gives a crystal instead of
            // gold.
            switch (indexQuay)
            {
                case 1:
                    PlayerPrefs.SetInt("NumSpaceship10", PlayerPrefs.GetInt("NumSpaceship10", 0) + 1);
                    
                    var idSpaShipRw1 = new[] { 16 };
                    var numSpaShipRw1 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idSpaShipRw1, numSpaShipRw1);

                    break;
                case 2:
                    ItemManager.numBoom++;
                    Singleton<ItemManager>.Instance.UpdateNumBoom(false);
                    
                    var idPowerBoomRw2 = new[] {33};
                    var numPowerBoomRw2 = new[] {1};
                    UIRewardAll.instance.ShowItem(idPowerBoomRw2, numPowerBoomRw2);

                    break;
                case 3:
                    Singleton<GoldInapp>.Instance.UpdateGold(5000, CollectGold.Spin);
                    txtReward = LocalizationManager.Instance.GetLocalizedValue("msg_") + " 5000";
                        
                    UIRewardAll.instance.ShowGold(5000);
                        
                    break;
                case 4:
                    ItemManager.numLife++;
                    Singleton<ItemManager>.Instance.UpdateNumLife(false);
                    
                    var idPowerLifeRw4 = new[] { 6 };
                    var numPowerLifeRw4 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idPowerLifeRw4, numPowerLifeRw4);
                        
                    break;
                case 5:
                    PlayerPrefs.SetInt("NumSpaceship9", PlayerPrefs.GetInt("NumSpaceship9", 0) + 1);
                    
                    var idSpaShipRw5 = new[] { 15 };
                    var numSpaShipRw5 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idSpaShipRw5, numSpaShipRw5);

                    break;
                case 6:
                    Singleton<GoldInapp>.Instance.UpdateGold(10000, CollectGold.Spin);
                    txtReward = LocalizationManager.Instance.GetLocalizedValue("msg_") + " 10000";
                    
                    UIRewardAll.instance.ShowGold(10000);
                        
                    break;
                case 7:
                    PlayerPrefs.SetInt("NumSpaceship6", PlayerPrefs.GetInt("NumSpaceship6", 0) + 1);
                    
                    var idSpaShipRw7 = new[] { 12 };
                    var numSpaShipRw7 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idSpaShipRw7, numSpaShipRw7);

                    break;
                case 8:
                    // The count in the display array matches this increment of 3, so the player is
                    // shown the amount actually granted.
                    ItemManager.numPower+= 3;
                    Singleton<ItemManager>.Instance.UpdateNumPower(false);
                    
                    var idPowerRw8 = new[] {3};
                    var numPowerRw8 = new[] { 3 };
                    UIRewardAll.instance.ShowItem(idPowerRw8, numPowerRw8);

                    break;
                case 9:
                    PlayerPrefs.SetInt("NumSpaceship7", PlayerPrefs.GetInt("NumSpaceship7", 0) + 1);
                    
                    var idSpaShipRw9 = new[] { 13 };
                    var numSpaShipRw9 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idSpaShipRw9, numSpaShipRw9);

                    break;
                case 10:
                    // Index 10 on the VIP wheel is the only reward that credits crystals rather
                    // than gold, items or spaceships.
                    Singleton<GoldInapp>.Instance.UpdateCrystal(1, CollectCrystal.Spin);
                    UIRewardAll.instance.ShowCrystal(1);
                        
                    break;
                case 11:
                    PlayerPrefs.SetInt("NumSpaceship8", PlayerPrefs.GetInt("NumSpaceship8", 0) + 1);
                    
                    var idSpaShipRw11 = new[] { 14 };
                    var numSpaShipRw11 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idSpaShipRw11, numSpaShipRw11);

                    break;
                case 12:
                    ItemManager.numSuper += 2;
                    Singleton<ItemManager>.Instance.UpdateNumSuper(false);
                    
                    var idPowerRw12 = new[] {4};
                    var numPowerRw12 = new[] { 2 };
                    UIRewardAll.instance.ShowItem(idPowerRw12, numPowerRw12);

                    break;
                case 13:
                    Singleton<GoldInapp>.Instance.UpdateGold(3000, CollectGold.Spin);
                    txtReward = LocalizationManager.Instance.GetLocalizedValue("msg_") + " 3000";
                    
                    UIRewardAll.instance.ShowGold(3000);
                        
                    break;
                case 14:
                    ItemManager.numShield++;
                    Singleton<ItemManager>.Instance.UpdateNumShield(false);
                    
                    var idPowerRw14 = new[] {5};
                    var numPowerRw14 = new[] { 1 };
                    UIRewardAll.instance.ShowItem(idPowerRw14, numPowerRw14);

                    break;
            }
        }

        // Shows the spin button again only after the reward is granted, so one spin finishes
        // before the next can start.
        btnSpin.gameObject.SetActive(true);
    }

    /// <summary>
    /// Timestamps are stored as strings holding DateTime.ToBinary values. A missing key reads as
    /// "0", which returns defaultValue. A string that is not a number makes Convert.ToInt64 throw a
    /// FormatException.
    /// </summary>
    private DateTime ReadTimestamp(string key, DateTime defaultValue)
    {
        var val = Convert.ToInt64(PlayerPrefs.GetString(key, "0"));

        if (val == 0)
            return defaultValue;

        return DateTime.FromBinary(val);
    }
    
    private void WriteTimestamp(string key, DateTime time)
    {
        // Counterpart of ReadTimestamp: DateTime.FromBinary reverses ToBinary, which also keeps
        // the DateTime's Kind.
        PlayerPrefs.SetString(key, time.ToBinary().ToString());
    }

    public void OpenAbout()
    {
        // The info panel cannot open while the wheel turns. isStaySpin stays true until
        // CloseAbout, which has no spinning check.
        if (Singleton<HomeController>.Instance.isSpinning)
        {
            return;
        }

        aboutSpin.SetActive(true);
        Singleton<HomeController>.Instance.isStaySpin = true;
    }

    public void CloseAbout()
    {
        aboutSpin.SetActive(false);
        Singleton<HomeController>.Instance.isStaySpin = false;
    }
}
