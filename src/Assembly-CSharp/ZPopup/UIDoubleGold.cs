/*
 * Offers one rewarded-video gold offer: either doubling GameManager.goldMake, or a random bonus
 * with a chance of one crystal. Show reads remote-config tuning and computes a base gold value
 * from the current level. Only after a stored cooldown timestamp has passed does it show one of
 * the two buttons and wire its click handler. The handler passes the matching coroutine to
 * AdmobManager.ShowVideo; that coroutine grants the reward, and SetTime then writes a new cooldown
 * under "CountDownDoubleGold", which Show checks next time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Localization;

public class UIDoubleGold : MonoBehaviour {
    public Text txtDoubleGold,txtBonusGold, txtBonusCrystal;
    public Button btnDouble, btnBonus;
    public GameObject objCrystal;
    /// <summary>
    /// Caps the bonus base gold; it is also the goldMake threshold at or above which the bonus
    /// offer replaces doubling.
    /// </summary>
    int maxBonus = 5000;
    int gold;
    int minGold;
    int maxGold;
    int finalMaxGold;
    int finalMinGold;
    int secondReset = 300;
    System.DateTime timeResetVideo;
    System.TimeSpan timeRemain;
    int goldIndex;
    /// <summary>
    /// Crystal chance as a percent from 0 to 100; remote config supplies it as a fraction, which
    /// Show multiplies by 100.
    /// </summary>
    float percentCrystal = 10f;
    /// <summary>
    /// Crystal limit compared with ItemManager.GetTimeReceiveCrystal, which BonusGoldDone raises by
    /// one for each crystal it grants.
    /// </summary>
    int rateCrystal = 2;
    bool isHaveCrystal;

    public void Show()
    {
        if(ABIPlugins.CrossAdsManager.Instance.Config!=null)
        {
            secondReset= ABIPlugins.CrossAdsManager.Instance.Config.timeDelayVideoDoubleGold;
        }
        // The cooldown length is read before this check, but nothing is offered during the
        // tutorial.
        if(TSingleton<GameContext>.Instance.isTutorial)
        {
            return;
        }
        // Spending and non-spending users read separate remote keys for the same three values.
        if(FBRemoteConfigManager.Instance.IsSpendUserGroup())
        {
            goldIndex=FBRemoteConfigManager.Instance.GetIntValue(RemoteConfigKey.spend_users_gold_index);
            percentCrystal=FBRemoteConfigManager.Instance.GetFloatValue(RemoteConfigKey.spend_users_get_crystal_percent)*100;
            rateCrystal=FBRemoteConfigManager.Instance.GetIntValue(RemoteConfigKey.spend_users_get_crystal_downrate);
        }
        else
        {
            goldIndex=FBRemoteConfigManager.Instance.GetIntValue(RemoteConfigKey.not_spend_users_gold_index);
            percentCrystal=FBRemoteConfigManager.Instance.GetFloatValue(RemoteConfigKey.not_spend_users_get_crystal_percent)*100;
            rateCrystal=FBRemoteConfigManager.Instance.GetIntValue(RemoteConfigKey.not_spend_users_get_crystal_downrate);
        }
        Debug.Log(goldIndex+" "+percentCrystal+" "+rateCrystal);
        GetMinGoldCurrentLV();
         // The default is the current time, so with no stored timestamp timeRemain is about zero
         // and an offer is shown.
         timeResetVideo = ItemManager.Instance.ReadTimestamp("CountDownDoubleGold", TimeFromToGoogle.Instance.Now());
         timeRemain = timeResetVideo - TimeFromToGoogle.Instance.Now();
        if (timeRemain.TotalSeconds <= 0)
        {
            if (PlayerPrefs.GetInt("x2Gold") == 1)
            {
                GetGoldBonus();
                btnBonus.gameObject.SetActive(true);
                AnalysticManager.Instance.VideoPopupShow("BonusGold");
                btnBonus.onClick.AddListener(() => ClickBonusGold());
            }
            else
            {
                // Bonus wins when goldMake is at least maxBonus or no more than the base gold;
                // doubling is offered only in between. For example, base 800 with goldMake 1200
                // shows the double button.
                if(GameManager.goldMake >= maxBonus || GameManager.goldMake <= gold)
                {
                    AnalysticManager.Instance.ShowBonus();
                    GetGoldBonus();
                    btnBonus.gameObject.SetActive(true);
                    AnalysticManager.Instance.VideoPopupShow("BonusGold");
                    btnBonus.onClick.AddListener(() => ClickBonusGold());
                }
                else
                {
                    AnalysticManager.Instance.ShowDoubleGold();
                    GetGoldDouble();
                    btnDouble.gameObject.SetActive(true);  
                    AnalysticManager.Instance.VideoPopupShow("DoubleGold");
                    btnDouble.onClick.AddListener(() => ClickDoubleGold());
                }
            }

        }
    }

    /// <summary>
    /// Base value is the level's gold reward times 2 times goldIndex, with goldIndex 0 treated as
    /// 1. A reward of 300 with goldIndex 2 gives 1200.
    /// </summary>
    void GetMinGoldCurrentLV()
    {
        EndGameGoldManager endGameGoldManager = new EndGameGoldManager();
        int goldReceive = endGameGoldManager.LevelToGoldReward(GameManager.levelScene, 0, 10) * 2;
        if (goldIndex == 0)
        {
            goldIndex = 1;
        }
        gold = goldReceive * goldIndex;
    }

    void GetGoldDouble()
    {
        if (GameManager.goldMake <= gold)
        {
            GameManager.goldMake = gold;
        }
        txtDoubleGold.text ="+"+ GameManager.goldMake.ToString("n0");
    }
    
    /// <summary>
    /// Builds a range of plus and minus 30 percent around gold (capped at maxBonus), with both ends
    /// rounded down to hundreds. Gold 1000 gives 700 to 1300; gold 10 gives 13 and 7, both rounded
    /// to 0, so the top is raised to 100 and the range is never empty.
    /// </summary>
    void GetGoldBonus()
    {
        if (gold >= maxBonus)
        {
            gold = maxBonus;
            maxGold = maxBonus;
        }
        maxGold = gold + (int)(gold * 0.3f);
        minGold = gold - (int)(gold * 0.3f);
        finalMinGold = (minGold / 100) * 100;
        finalMaxGold = (maxGold / 100) * 100;
        if(finalMinGold==finalMaxGold)
        {
             finalMaxGold = finalMinGold+ 100;
        }
        txtBonusGold.text = LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.txt_upto_gold, finalMaxGold.ToString("n0"));
        if(ItemManager.Instance.GetTimeReceiveCrystal()!=0 && rateCrystal==0)
        {
            objCrystal.SetActive(false);
        }
        // The crystal line is hidden when the chance is 0 or the player has already reached
        // rateCrystal crystals; otherwise the localized text shows the percent.
        if(percentCrystal==0)
        {
            objCrystal.SetActive(false);
        }
        else
        {
            if(ItemManager.Instance.GetTimeReceiveCrystal()< rateCrystal)
            {
                txtBonusCrystal.text = LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_drop, percentCrystal);
            }
            else
            {
                objCrystal.SetActive(false);
            }
        }
    }

    void ClickDoubleGold()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        AnalysticManager.Instance.ClickDoubleGold();
        ItemManager.Instance.SetCountClickVideoReward();
        AnalysticManager.Instance.VideoPopupClick("DoubleGold"); 
        TSingleton<AdmobManager>.Instance.ShowVideo(DoubleGoldDone());

    }

    void ClickBonusGold()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        AnalysticManager.Instance.ClickBonus();
        ItemManager.Instance.SetCountClickVideoReward();
        TSingleton<AdmobManager>.Instance.ShowVideo(BonusGoldDone());
         AnalysticManager.Instance.VideoPopupClick("BonusGold");
    }



    IEnumerator BonusGoldDone()
    {
        AnalysticManager.Instance.VideoWatched("BonusGold");
        // Gold is picked in steps of 10 across the range. The int overload of Random.Range
        // excludes its upper bound, so rangeValue + 1 lets the top value be drawn. A range of 700
        // to 1300 gives rangeValue 60 and 61 possible amounts.
        int rangeValue = (finalMaxGold - finalMinGold) / 10;
        int randomIndex = Random.Range(0, rangeValue + 1);
        int goldRandom = finalMinGold + 10 * randomIndex;
        if(percentCrystal!=0)
        {
            // The int overload returns 1 to 100, so a percentCrystal of 10 passes for 10 of the
            // 100 values.
            float testRandom = Random.Range(1, 101);
            if(testRandom <= percentCrystal)
            {
                isHaveCrystal=true;
            }
        }
        yield return new WaitForSeconds(0.1f);
        btnBonus.gameObject.SetActive(false);
        // A crystal is granted only while the count is below rateCrystal, and the count goes up by
        // one each time one is granted.
        if(isHaveCrystal && ItemManager.Instance.GetTimeReceiveCrystal()< rateCrystal)
        {
            int[] id = { ITEM_TYPE.Gold, ITEM_TYPE.Crystal };
            int[] quantity = { goldRandom, 1 };
            UIRewardAll.instance.ShowItem(id, quantity, false);
            
             GoldInapp.Instance.UpdateCrystal(1,CollectCrystal.VideoReward);
             ItemManager.Instance.SetTimeReceiveCrystal(ItemManager.Instance.GetTimeReceiveCrystal()+1);
        }
        else
        {
            UIRewardAll.instance.ShowGold(goldRandom, false);
        }
       
        // Gold is credited in both branches; the popup calls above only display it.
        GoldInapp.Instance.UpdateGold(goldRandom,CollectGold.WatchVideoBonus);
        SetTime();

    }

    IEnumerator DoubleGoldDone()
    {
        yield return new WaitForSeconds(0);
        AnalysticManager.Instance.VideoWatched("DoubleGold");
        btnDouble.gameObject.SetActive(false);
        // The amount credited here equals goldMake, the value GetGoldDouble displayed with a plus
        // sign.
        GoldInapp.Instance.UpdateGold(GameManager.goldMake,CollectGold.WatchVideoX2);
        GoldDoubleView.Instance.RunDouble();
        var parameters = new Dictionary<string, object>();
        parameters["fb_content_id"] = "x2 Coin";
        SingletonGame<FBManager>.Instance.PutEventFB("TimesShowVideo", GameManager.goldMake, parameters);
        SetTime();
    }

    /// <summary>
    /// The next Show offers nothing until secondReset seconds have passed: 300, unless the
    /// cross-ads config supplies another value.
    /// </summary>
    void SetTime()
    {
        timeResetVideo = TimeFromToGoogle.Instance.Now().AddSeconds(secondReset);
        ItemManager.Instance.WriteTimestamp("CountDownDoubleGold", timeResetVideo);
    }
}
