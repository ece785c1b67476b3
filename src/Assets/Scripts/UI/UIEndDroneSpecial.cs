/*
 * Builds the result screen for a drone special mission. On start it wires the home, next and
 * replay buttons, dims the gameplay background, fills the mission and bonus-time labels, and picks
 * the ship and drone art for the current drone level. On a win it does one of two things: it pays
 * the first-clear reward for the current mode from the coinValue and ticketValue tables and
 * advances the saved progress, or, on a repeat clear, it pays a flat amount of gold. On a loss it
 * only shows the defeat title and logs analytics. Home and next reload the skin indexes from
 * PlayerPrefs before leaving, and disabling the screen removes the dark background and hides
 * floating ads.
 */
using System.Collections.Generic;
using ABIPlugins;
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class UIEndDroneSpecial : MonoBehaviour
{
    public Text txtTitle;

    public Text txtMission;

    public Button btnHome;

    public Button btnNext;

    public Button btnReplay;

    public Text txtTime;

    public Text txtAward;

    public Text txtAwardTicket;

    public Image imgCoin;

    public GameObject awardTicket;

    public Sprite sprGold;

    public Sprite sprCrystal;

    public Sprite sprNormal;

    public Sprite sprEpic;

    public GameObject lightDead;

    public GameObject lightStar;

    public TimeController timeController;

    public Image imgShip;

    public Image imgDarkShip;

    /// <summary>
    /// Each list is indexed by one spaceship's saved skin index. CheckSpriteShip picks the list by
    /// drone level, so level 1 uses sprShipSkin1 and levels 2 to 8 use sprShipSkin4 to
    /// sprShipSkin10 in order.
    /// </summary>
    public List<Sprite> sprShipSkin1; 
    public List<Sprite> sprShipSkin4;
    public List<Sprite> sprShipSkin5;
    public List<Sprite> sprShipSkin6;
    public List<Sprite> sprShipSkin7;
    public List<Sprite> sprShipSkin8;
    public List<Sprite> sprShipSkin9;
    public List<Sprite> sprShipSkin10;

    public Image imgDrone;

    public Image imgDarkDrone;

    /// <summary>
    /// Indexed by drone level minus one, so level 1 shows the first sprite.
    /// </summary>
    public List<Sprite> sprDrone;

	private void Start()
	{
        btnHome.onClick.AddListener(ClickHome);
        btnNext.onClick.AddListener(ClickNext);
        btnReplay.onClick.AddListener(ClickReplay);
	    UIGameplay.instance.bgDark.SetActive(true);
        // The level is passed as "D" plus its number (level 3 gives "D3") into the localized
        // mission text.
        txtMission.text = TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.txt_mission,"D"+ ItemManager.levelDroneSpecial.ToString());
        txtTime.text = timeController.timebonus.ToString();
        // Runs before the win/loss branch, so the ship and drone art is set for both outcomes.
        CheckSpriteShip();
        if (GameManager.Instance.isWinSpecialMode)
	    {
	        lightStar.SetActive(true);
	        txtTitle.text = TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.popup_victory);
	        // This is a first clear only when the saved pass value for this level equals the mode
	        // just played. Otherwise the else branch pays flat gold and progress is not advanced.
	        if (ItemManager.Instance.GetPassDroneSpecial(ItemManager.levelDroneSpecial) == ItemManager.droneSpecialMode)
	        {
	            // The table holds three slots per level, one for each mode 0 to 2. Level 2 in mode
	            // 1 gives (1*3)+1 = 4, which is 6000. Level 2 in mode 2 gives slot 5, which is 2.
	            valueCoinReward = coinValue[((ItemManager.levelDroneSpecial - 1)*3) + ItemManager.droneSpecialMode];
                // There is one ticket count per level. Level 5 reads slot 4, which is 2.
                valueTicketReward = ticketValue[ItemManager.levelDroneSpecial-1];
	            txtAwardTicket.text = "x" + valueTicketReward.ToString();
	            AnalysticManager.Instance.WinDroneMission(ItemManager.levelDroneSpecial);
	            // Modes 0 and 1 pay gold plus tickets. Mode 2 pays the level-specific item chosen
	            // by the switch below.
	            if (ItemManager.droneSpecialMode < 2)
	            {
                    UIRewardAll.instance.ShowItem(new[]{ITEM_TYPE.Gold , ITEM_TYPE.Ticket},new[]{valueCoinReward,valueTicketReward},false);
	                imgCoin.sprite = sprGold;
                    GoldInapp.Instance.UpdateGold(valueCoinReward, CollectGold.DroneMission);
	                ItemManager.Instance.SetTicketMiniship(valueTicketReward);
	            }
	            else
	            {
	                // Levels 1, 2, 4 and 5 pay crystals, levels 3 and 6 pay normal chests, and
	                // levels 7 and 8 pay epic chests. In every case the amount comes from the same
	                // coinValue slot. For example, level 7 in mode 2 reads slot (6*3)+2 = 20,
	                // which is one epic chest. Each case also sets imgCoin to the matching icon
	                // and adds the tickets.
	                switch (ItemManager.levelDroneSpecial)
	                {
                        case 1:
                            UIRewardAll.instance.ShowItem(new[] { ITEM_TYPE.Crystal, ITEM_TYPE.Ticket }, new[] { valueCoinReward, valueTicketReward }, false);
                            imgCoin.sprite = sprCrystal;
                            GoldInapp.Instance.UpdateCrystal(valueCoinReward, CollectCrystal.DroneMission);
                            ItemManager.Instance.SetTicketMiniship(valueTicketReward);
	                        break;
                        case 2:
                            UIRewardAll.instance.ShowItem(new[] { ITEM_TYPE.Crystal, ITEM_TYPE.Ticket }, new[] { valueCoinReward, valueTicketReward }, false);
                            imgCoin.sprite = sprCrystal;
                            GoldInapp.Instance.UpdateCrystal(valueCoinReward, CollectCrystal.DroneMission);
                            ItemManager.Instance.SetTicketMiniship(valueTicketReward);
	                        break;
                        case 3:
                            UIRewardAll.instance.ShowItem(new[] { ITEM_TYPE.NORMAL_BOX, ITEM_TYPE.Ticket }, new[] { valueCoinReward, valueTicketReward }, false);
                            imgCoin.sprite = sprNormal;
                            ItemManager.Instance.AddNormalChest(valueCoinReward);
                            ItemManager.Instance.SetTicketMiniship(valueTicketReward);
	                        break;
                        case 4:
                            UIRewardAll.instance.ShowItem(new[] { ITEM_TYPE.Crystal, ITEM_TYPE.Ticket }, new[] { valueCoinReward, valueTicketReward }, false);
                            imgCoin.sprite = sprCrystal;
                            GoldInapp.Instance.UpdateCrystal(valueCoinReward, CollectCrystal.DroneMission);
                            ItemManager.Instance.SetTicketMiniship(valueTicketReward);
	                        break;
                        case 5:
                            UIRewardAll.instance.ShowItem(new[] { ITEM_TYPE.Crystal, ITEM_TYPE.Ticket }, new[] { valueCoinReward, valueTicketReward }, false);
                            imgCoin.sprite = sprCrystal;
                            GoldInapp.Instance.UpdateCrystal(valueCoinReward, CollectCrystal.DroneMission);
                            ItemManager.Instance.SetTicketMiniship(valueTicketReward);
	                        break;
                        case 6:
                            UIRewardAll.instance.ShowItem(new[] { ITEM_TYPE.NORMAL_BOX, ITEM_TYPE.Ticket }, new[] { valueCoinReward, valueTicketReward }, false);
                            imgCoin.sprite = sprNormal;
                            ItemManager.Instance.AddNormalChest(valueCoinReward);
                            ItemManager.Instance.SetTicketMiniship(valueTicketReward);
	                        break;
                        case 7:
                            UIRewardAll.instance.ShowItem(new[] { ITEM_TYPE.EPIC_BOX, ITEM_TYPE.Ticket }, new[] { valueCoinReward, valueTicketReward }, false);
                            imgCoin.sprite = sprEpic;
                            ItemManager.Instance.AddEpicChest(valueCoinReward);
                            ItemManager.Instance.SetTicketMiniship(valueTicketReward);
	                        break;
                        case 8:
                            UIRewardAll.instance.ShowItem(new[] { ITEM_TYPE.EPIC_BOX, ITEM_TYPE.Ticket }, new[] { valueCoinReward, valueTicketReward }, false);
                            imgCoin.sprite = sprEpic;
                            ItemManager.Instance.AddEpicChest(valueCoinReward);
                            ItemManager.Instance.SetTicketMiniship(valueTicketReward);
	                        break;
	                }
	            }
	            // Saving mode + 1 makes the check above fail for this mode from now on, so
	            // replaying the same mode falls to the flat gold reward.
	            ItemManager.Instance.SetPassDroneSpecial(ItemManager.levelDroneSpecial, ItemManager.droneSpecialMode + 1);
	        }
	        else
	        {
	            // A repeat clear pays 500 plus 100 per level, so level 3 gives 800 gold. No
	            // tickets are granted, and txtAwardTicket keeps its old text.
	            valueCoinReward = defaultCoin + 100 * ItemManager.levelDroneSpecial;
                ShowRewardGold();
	        }

	        // Amounts above 5 are printed with digit grouping, such as "2,000". Small counts from
	        // the mode-2 slots (1 to 4) are shown as a multiplier, such as "x2".
	        if (valueCoinReward > 5)
	        {
	            txtAward.text = valueCoinReward.ToString("n0");
	        }
	        else
	        {
	            txtAward.text = "x" + valueCoinReward.ToString("n0");
	        }
	    }
	    else
	    {
	        // A loss grants nothing. It only switches the light effect, sets the title, shows "0"
	        // and reports the level to analytics.
	        lightDead.SetActive(true);
	        txtTitle.text = TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.txt_defeated);
	        txtAward.text = "0";
	        AnalysticManager.Instance.LoseDroneMission(ItemManager.levelDroneSpecial);
	    }
	}

    /// <summary>
    /// Copies one sprite into both the normal and dark image of the drone and of the ship. The ship
    /// sprite comes from the skin list for the current level, indexed by that ship's active skin
    /// index. A level outside 1 to 8 matches no case and leaves the ship images unchanged.
    /// </summary>
    void CheckSpriteShip()
    {
        imgDrone.sprite = imgDarkDrone.sprite = sprDrone[ItemManager.levelDroneSpecial - 1];
        switch (ItemManager.levelDroneSpecial)
        {
            case 1:
                imgShip.sprite = imgDarkShip.sprite = sprShipSkin1[ItemManager.indexSkinSpaceship1];
                break;
            case 2:
                imgShip.sprite = imgDarkShip.sprite = sprShipSkin4[ItemManager.indexSkinSpaceship4];
                break;
            case 3:
                imgShip.sprite = imgDarkShip.sprite = sprShipSkin5[ItemManager.indexSkinSpaceship5];
                break;
            case 4:
                imgShip.sprite = imgDarkShip.sprite = sprShipSkin6[ItemManager.indexSkinSpaceship6];
                break;
            case 5:
                imgShip.sprite = imgDarkShip.sprite = sprShipSkin7[ItemManager.indexSkinSpaceship7];
                break;
            case 6:
                imgShip.sprite = imgDarkShip.sprite = sprShipSkin8[ItemManager.indexSkinSpaceship8];
                break;
            case 7:
                imgShip.sprite = imgDarkShip.sprite = sprShipSkin9[ItemManager.indexSkinSpaceship9];
                break;
            case 8:
                imgShip.sprite = imgDarkShip.sprite = sprShipSkin10[ItemManager.indexSkinSpaceship10];
                break;
        }
    }

    /// <summary>
    /// Undoes the dark background that Start switched on, so the gameplay view is not left dimmed
    /// after the screen closes.
    /// </summary>
    void OnDisable()
    {
        DeactiveAll();
    }

    void DeactiveAll()
    {
        UIGameplay.instance.bgDark.SetActive(false);
        CrossAdsManager.Instance.HideFloatAds();
    }
    /// <summary>
    /// Skin indexes are refreshed from PlayerPrefs before leaving, so the next scene reads the
    /// saved active skins.
    /// </summary>
    void ClickHome()
    {
        UpdateSkin();
        UIGameplay.instance.ClickHome();
    }

    void ClickNext()
    {
        UpdateSkin();
        UIGameplay.instance.ClickNextLevel();
    }

    /// <summary>
    /// Unlike home and next, replay does not reload the skin indexes.
    /// </summary>
    void ClickReplay()
    {
        UIGameplay.instance.ClickReplayLose();
    }

    /// <summary>
    /// Three entries per drone level, in the order mode 0, mode 1, mode 2. The first two are gold
    /// amounts; the third is a crystal or chest count, depending on the level.
    /// </summary>
    int[] coinValue = new[]{2000,4000,1,3000,6000,2,4000,8000,1,5000,10000,3,6000,12000,4,7000,14000,2,8000,16000,1,9000,18000,2};
    /// <summary>
    /// One ticket amount for each of the eight drone levels, read at level minus one.
    /// </summary>
    int[] ticketValue = new[] {1,1,1,2,2,2,3,3};

    int valueCoinReward;
    int valueTicketReward;
    /// <summary>
    /// Base of the repeat-clear gold reward, to which 100 per level is added.
    /// </summary>
    int defaultCoin = 500;

    /// <summary>
    /// Reads the keys "SkinActive1" through "SkinActive10", with 0 when a key is missing. All ten
    /// ship indexes are reloaded, including ships 2 and 3, which CheckSpriteShip does not use.
    /// </summary>
    void UpdateSkin()
    {
        ItemManager.indexSkinSpaceship1 =PlayerPrefs.GetInt("SkinActive" + 1,0);
        ItemManager.indexSkinSpaceship2 = PlayerPrefs.GetInt("SkinActive" + 2,0);
        ItemManager.indexSkinSpaceship3 =PlayerPrefs.GetInt("SkinActive" + 3,0);
        ItemManager.indexSkinSpaceship4 = PlayerPrefs.GetInt("SkinActive" + 4,0);
        ItemManager.indexSkinSpaceship5 = PlayerPrefs.GetInt("SkinActive" + 5,0);
        ItemManager.indexSkinSpaceship6 = PlayerPrefs.GetInt("SkinActive" + 6,0);
        ItemManager.indexSkinSpaceship7 = PlayerPrefs.GetInt("SkinActive" + 7,0);
        ItemManager.indexSkinSpaceship8 = PlayerPrefs.GetInt("SkinActive" + 8,0);
        ItemManager.indexSkinSpaceship9 = PlayerPrefs.GetInt("SkinActive" + 9,0);
        ItemManager.indexSkinSpaceship10 = PlayerPrefs.GetInt("SkinActive" + 10,0);
    }

    /// <summary>
    /// Used only for repeat clears. It shows the gold popup, sets the gold icon and credits
    /// valueCoinReward gold under the special-mode source.
    /// </summary>
    void ShowRewardGold()
    {
        UIRewardAll.instance.ShowGold(valueCoinReward);
        imgCoin.sprite = sprGold;
        GoldInapp.Instance.UpdateGold(valueCoinReward, CollectGold.SpecialMode);
    }
}
