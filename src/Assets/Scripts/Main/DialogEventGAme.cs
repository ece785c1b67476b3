/*
 * Runs the result popup for an event level. The first time a player finishes any level of a named
 * event, the achievement join count goes up by one. The popup shows the time bonus, the coins
 * earned, a per-level bonus from a fixed table, and the total. The total is added to the event's
 * saved coin tally and sent, with the event level, to the event leaderboard request. A request for
 * the top list follows. Disabling the popup clears every label so old values never show on the
 * next opening.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using ABIPlugins;

public class DialogEventGAme : MonoBehaviour
{
    public Text time;
    public Text eventCoin;
    public Text bonus;
    public Text total;
    public bool isWin;
    public GameObject ui;
    public TimeController timeC;

    /// <summary>
    /// Indexed by levelScene minus one, so event levels must run from 1 to 20. Level 3 gives 200.
    /// </summary>
    int[] eventCoinAward = { 100, 150, 200, 250, 300, 400, 500, 600, 750, 900, 1050, 1200, 1400, 1600, 1800, 2000, 2250, 2500, 2750, 3000 };
    private bool checkRLC;

    /// <summary>
    /// Start runs once, after the first OnEnable. It sets endGameSuccess at once, and ShowUI sets
    /// it again one second later.
    /// </summary>
    void Start()
    {
        Singleton<EventBackButton>.Instance.endGameSuccess = true;
        if (!isWin)
        {
            Singleton<SoundManager>.Instance.PlayMusic(GAMESTATE.MUSIC_DEFEAT, false);
        }
        else
        {
            Singleton<SoundManager>.Instance.PlayMusic(GAMESTATE.MUSIC_VICTORY2, false);
            UIRewardAll.instance.ShowOnlyAnim(TypeRewardAll.GOLD);
        }

        Singleton<AnalysticManager>.Instance.EndGameEvent(isWin, GameManager.levelScene);
    }

    void OnEnable()
    {
        // "JoinEvent" plus the event name makes sure each event counts toward the join achievement
        // only once.
        if (PlayerPrefs.GetInt("JoinEvent" + GAMESTATE.nameEvent, 0) == 0)
        {
            AchivermentManager.timeJoinEvent++;
            Singleton<AchivermentManager>.Instance.UpdateData();
            PlayerPrefs.SetInt("JoinEvent" + GAMESTATE.nameEvent, 1);
        }
        UIGameplay.instance.bgDark.SetActive(true);
        ShowTime();
        ShowGold();
        ShowGoldBossKill();
        ShowGoldTotal();
        StartCoroutine(ShowUI());
        if (DecodeData.Get(GAMESTATE.LEVEL, 0) > 3)
        {
            if (isWin)
            {
                Singleton<ABIPlugins.CrossAdsManager>.Instance.ShowFloatAds();
            }
        }

    }

    void OnDisable()
    {
        DeactiveAll();
        Singleton<ABIPlugins.CrossAdsManager>.Instance.HideFloatAds();
    }

    private void DeactiveAll()
    {
        UIGameplay.instance.bgDark.SetActive(false);
        time.text = string.Empty;
        eventCoin.text = string.Empty;
        bonus.text = string.Empty;
        total.text = string.Empty;
        UIGameplay.instance.BotContent.SetActive(false);
    }

    void ShowTime()
    {
        time.text = timeC.timebonus + string.Empty;
    }

    void ShowGold()
    {
        eventCoin.text = (GameManager.goldMake).ToString("n0");
    }

    void ShowGoldBossKill()
    {
        if (isWin)
        {
            // Before the event is fully passed, every win shows the table bonus. After that, it is
            // shown once more under a one-time flag, then 0.
            if (PlayerPrefs.GetInt("PassAll" + GAMESTATE.nameEvent, 0) == 0)
            {
                bonus.text = eventCoinAward[(GameManager.levelScene - 1)].ToString("n0");
            }
            else if (PlayerPrefs.GetInt("PassAll" + GAMESTATE.nameEvent + "FirstTimeBonus", 0) == 0)
            {
                bonus.text = eventCoinAward[(GameManager.levelScene - 1)].ToString("n0");
                if (PlayerPrefs.GetInt("PassAll" + GAMESTATE.nameEvent + "FirstTimeBonus", 0) == 0)
                {
                    PlayerPrefs.SetInt("PassAll" + GAMESTATE.nameEvent + "FirstTimeBonus", 1);
                }
            }
            else
            {
                bonus.text = "0";
            }
        }
        else
        {
            bonus.text = "0";
        }
    }

    void ShowGoldTotal()
    {
        int totalCoin = GameManager.goldMake;
        if (isWin)
        {
            // Example: 500 coins on level 3 with the event not yet passed gives a total of 700. A
            // loss gives just the 500 earned.
            if (PlayerPrefs.GetInt("PassAll" + GAMESTATE.nameEvent, 0) == 0)
            {
                totalCoin += eventCoinAward[(GameManager.levelScene - 1)];
            }
            else if (PlayerPrefs.GetInt("PassAll" + GAMESTATE.nameEvent + "FirstTime", 0) == 0)
            {
                totalCoin += eventCoinAward[(GameManager.levelScene - 1)];
                PlayerPrefs.SetInt("PassAll" + GAMESTATE.nameEvent + "FirstTime", 1);
            }
        }

        total.text = totalCoin.ToString("n0");
        //luu data len server
        DecodeData.Set("coin" + GAMESTATE.nameEvent, DecodeData.Get("coin" + GAMESTATE.nameEvent, 0)
            + totalCoin);
        int coin = DecodeData.Get("coin" + GAMESTATE.nameEvent, 0);
        int level = DecodeData.Get("Level" + GAMESTATE.nameEvent, 0);
        DungRequestBehaviour.mPushEvent.Requestt(coin, level);

        DungRequestBehaviour.mGetTopEvent.Request();
    }

    IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(1f);
        Singleton<EventBackButton>.Instance.endGameSuccess = true;
    }
}
