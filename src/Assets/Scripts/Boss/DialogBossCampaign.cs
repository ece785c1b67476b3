/*
 * Runs the result popup at the end of a boss fight, with isWin choosing the victory or defeat
 * path. When the popup is enabled it dims the gameplay background and shows the time bonus. On a
 * win it works out the gold reward from the boss stage and difficulty, raises the stored star
 * count, and feeds the reward to daily tasks, daily quests and analytics. The gold itself is
 * credited half a second later by a coroutine. Disabling the popup hides every part it turned on
 * and removes the floating ad.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using ABIPlugins;

public class DialogBossCampaign : MonoBehaviour
{
    public Text time;
    public Text gold;
    public GameObject timeObj;
    public GameObject goldObj;
    public GameObject ui;
    public bool isWin;
    bool checkRLC;

    /// <summary>
    /// Start runs only once, after the first OnEnable, so the win or defeat music plays only on the
    /// first showing, not on later re-enables.
    /// </summary>
    void Start()
    {
        if (isWin)
        {
            Singleton<SoundManager>.Instance.PlayMusic(GAMESTATE.MUSIC_VICTORY2, false);
        }
        else
        {
            Singleton<SoundManager>.Instance.PlayMusic(GAMESTATE.MUSIC_DEFEAT, false);
        }
    }

    void OnEnable()
    {
        UIGameplay.instance.bgDark.SetActive(true);
        ShowTime();
        ShowGold();
        StartCoroutine(ShowUi());
        // Floating ads appear only after a win and only once the stored level is above 3.
        if (DecodeData.Get(GAMESTATE.LEVEL, 0) > 3)
        {
            if (isWin)
            {
                ABIPlugins.CrossAdsManager.Instance.ShowFloatAds();
            }
        }
    }

    void OnDisable()
    {
        HiddenAll();
        ABIPlugins.CrossAdsManager.Instance.HideFloatAds();
    }

    /// <summary>
    /// This overload credits the gold after a 0.5 second delay; the parameterless ShowGold only
    /// computes the amount and starts this coroutine.
    /// </summary>
    IEnumerator ShowGold(int goldUp)
    {
        yield return new WaitForSeconds(0.5f);
        Singleton<GoldInapp>.Instance.UpdateGold(goldUp, CollectGold.Campaign);
    }

    private void ShowTime()
    {
        timeObj.SetActive(true);
        time.text = Singleton<TimeController>.Instance.timebonus.ToString();
    }

    private void ShowGold()
    {
        goldObj.SetActive(true);
        if (isWin)
        {
            UIRewardAll.instance.ShowOnlyAnim(TypeRewardAll.GOLD);
            // "StarBoss" plus the scene index holds the highest difficulty cleared for that boss
            // stage; it rises by at most one per win.
            int curLevel = PlayerPrefs.GetInt("StarBoss" + GameManager.levelScene, 0);
            int goldReWard = 0;
            // Integer division groups scenes in fours, so levelScene 9 gives typeBoss 2 and
            // difficulty 3 gives level 2.
            int typeBoss = GameManager.levelScene / 4;
            int level = GameManager.difficultLevelBoss - 1;
            EndGameGoldManager goldManager = new EndGameGoldManager();
            // A first clear at a new difficulty uses multiplier argument 1; a repeat clear uses
            // 10. Both go to the same reward lookup.
            if (curLevel < GameManager.difficultLevelBoss)
            {
                curLevel++;
                PlayerPrefs.SetInt("StarBoss" + GameManager.levelScene, curLevel);
                goldReWard = goldManager.LevelBossToGoldReward(typeBoss, 1, level);
            }
            else
            {
                goldReWard = goldManager.LevelBossToGoldReward(typeBoss, 10, level);
            }
            // With the "x2Gold" flag set, a reward of 1500 becomes 3000, and the label, daily task
            // and credited gold all use the doubled value.
            if (PlayerPrefs.GetInt("x2Gold") == 1)
            {
                goldReWard = goldReWard * 2;
            }
            gold.text = "+" + goldReWard.ToString("n0");

            DailyTaskManager.UpdateData(0, 0, goldReWard, 0);
            StartCoroutine(ShowGold(goldReWard));
            DailyQuestManager.UpdateData(goldReWard, TypeDailyQuest.BOSS, 8);

            // Each difficulty from 1 to 3 moves its own boss quest by one; any other difficulty
            // moves none of them.
            switch (GameManager.difficultLevelBoss)
            {
                case 1:
                    DailyQuestManager.UpdateData(1, TypeDailyQuest.BOSS, 9);
                    break;
                case 2:
                    DailyQuestManager.UpdateData(1, TypeDailyQuest.BOSS, 10);
                    break;
                case 3:
                    DailyQuestManager.UpdateData(1, TypeDailyQuest.BOSS, 11);
                    break;

            }
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Boss_W", "Android" + GameManager.levelScene + "-" + GameManager.difficultLevelBoss, null);
        }
        else
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Boss_L", "Android" + GameManager.levelScene + "-" + GameManager.difficultLevelBoss, null);
        }
    }

    /// <summary>
    /// After one second the back button is marked as allowed to act on the finished game.
    /// </summary>
    IEnumerator ShowUi()
    {
        yield return new WaitForSeconds(1f);
        Singleton<EventBackButton>.Instance.endGameSuccess = true;
    }

    public void HiddenAll()
    {
        UIGameplay.instance.bgDark.SetActive(false);
        ui.SetActive(false);
        goldObj.SetActive(false);
        timeObj.SetActive(false);
    }
}
