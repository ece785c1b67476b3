/*
 * Popup for one special drone mission. Show(index) fills it through SetInfo: drone and ship
 * sprites, the mission name, a progress bar from the count of passed modes, and the selected mode
 * with its reward. ClickSelectMode switches the mode. ClickStart checks ownership and skin
 * requirements, writes the drone, level and mode into ItemManager static fields, and loads the
 * "Loading" scene. The drone index is zero-based, while selectLevel, used for saved data and the
 * mission name, is index + 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Localization;

public class UIPopupSpecialDrone : SingletonPopup<UIPopupSpecialDrone>
{
    public Text txtNameMission;
    public Button btnClose, btnStart, btnMedium, btnHard, btnCrazy;
    public Image[] imgShip;
    public Image imgDrone;
    public Sprite[] sprShip, sprDrone;
    public GameObject [] selectState;
    public GameObject disableDrone;
    public Image imgProgress;
    public GameObject awardTicket;
    [Header("Award")]
    public Image imgCoin;
    public Sprite sprGold, sprCrystal, sprNormal,sprEpic;
    public Text txtCoin, txtTicket;
    private int currentMode;
    private int selectLevel;

    /// <summary>
    /// Three rewards per drone, read at index * 3 + mode. The first two are gold amounts; the third
    /// is an item count whose icon SetInfo picks. Drone index 1 in mode 2 reads coinValue[5], which
    /// is 2.
    /// </summary>
    private int[] coinValue = { 2000, 4000, 1, 3000, 6000,2, 4000, 8000, 1, 5000, 10000, 3, 6000, 12000, 4,7000, 14000, 2, 8000, 16000, 1, 9000, 18000, 2 };
    private int[] ticketValue = { 1, 1, 1, 2, 2, 2, 3, 3 };
    /// <summary>
    /// The amount shown after the player picks a mode by hand in ClickSelectMode.
    /// </summary>
    private int defaultCoin = 500;


    private void Start()
    {
        btnClose.onClick.AddListener(HidePopup);
        btnStart.onClick.AddListener(ClickStart);
    }

    /// <summary>
    /// SetInfo runs before the base Show, so the popup opens already filled.
    /// </summary>
    public void Show(int index)
    {        
        SetInfo(index);       
        Show();

    }

    private void HidePopup()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Hide();

    }
    
    private void SetInfo(int index)
    {
        imgDrone.sprite = sprDrone[index];
        imgDrone.SetNativeSize();
        for (int i = 0; i < imgShip.Length; i++)
        {
            // Ship sprites are grouped per drone in blocks of three, so drone index 2 with three
            // images uses sprShip 6, 7 and 8.
            imgShip[i].sprite = sprShip[index * 3 + i];
            imgShip[i].SetNativeSize();
            if (i == 2)
            {
                if(index==7 || index==8)
                {
                    imgShip[i].color = Color.black;
                }
            }    
        }       
        selectLevel = index + 1;
        txtNameMission.text = LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.txt_mission, "D"+selectLevel);

        // A zero from GetMiniShip means the drone isn't owned; ClickStart checks whether this
        // overlay is active.
        if (ItemManager.Instance.GetMiniShip(selectLevel) == 0) //not own
        {
            disableDrone.SetActive(true);
        }



        // Number of modes already passed for this drone, 0 to 3, which fills the bar in thirds.
        currentMode = ItemManager.Instance.GetPassDroneSpecial(index + 1);
        switch (currentMode)
        {
            case 0:
                imgProgress.fillAmount = 0f;
                break;
            case 1:
                imgProgress.fillAmount = 0.33f;
                break;
            case 2:
                imgProgress.fillAmount = 0.67f;
                break;
            case 3:
                imgProgress.fillAmount = 1f;
                break;
        }

        // With all three modes passed, mode 0 is selected and the mode buttons are left as they
        // are. Otherwise the next unpassed mode is selected and the medium, hard and crazy buttons
        // are made non-interactive.
        if (currentMode >= 3)
        {
            currentMode = 0;
        }
        else
        {
            btnMedium.interactable = false;
            btnHard.interactable = false;
            btnCrazy.interactable = false;
        }
        selectState[currentMode].SetActive(true);
        txtTicket.text = ticketValue[index].ToString();
        int money = coinValue[index * 3 + currentMode];
        // Amounts above 1000 are gold and shown with separators; smaller ones are item counts with
        // an "x", so 2 shows "x2".
        if(money>1000)
        {
           txtCoin.text = money.ToString("n0");
        }
        else
        {
           txtCoin.text = "x" + money.ToString("n0"); 
        }        
        // Only the third mode's reward is an item, with its icon chosen by drone index; every
        // other mode shows gold.
        if (currentMode == 2)
        {
            
            switch (index)
            {
                case 0:
                    imgCoin.sprite = sprCrystal;
                    break;
                case 1:
                    imgCoin.sprite = sprCrystal;
                    break;
                case 2:
                    imgCoin.sprite = sprNormal;
                    break;
                case 3:
                    imgCoin.sprite = sprCrystal;
                    break;
                case 4:
                    imgCoin.sprite = sprCrystal;
                    break;
                case 5:
                    imgCoin.sprite = sprNormal;
                    break;
                case 6:
                    imgCoin.sprite = sprEpic;
                    break;
                case 7:
                    imgCoin.sprite = sprEpic;
                    break;
            }

        }
        else
        {
            imgCoin.sprite=sprGold;
        }
    }


    /// <summary>
    /// Picking a mode by hand replaces the reward display with defaultCoin in gold and hides the
    /// ticket award.
    /// </summary>
    public void ClickSelectMode(int index)
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        for (int i = 0; i < selectState.Length;i++)
        {
            selectState[i].SetActive(false);
        }
        selectState[index].SetActive(true);
        currentMode = index;
        txtCoin.text = defaultCoin.ToString("n0");
        imgCoin.sprite = sprGold;
        awardTicket.SetActive(false);
    }


    private void ClickStart()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        // activeInHierarchy is false when SetInfo did not show the overlay, meaning the drone is
        // owned.
        if (!disableDrone.activeInHierarchy) 
        {
            if(CheckRequireSkin())
            {
            	// The third mode on levels 7 and 8 stops here with a coming-soon dialog, and
            	// nothing is written.
            	if(currentMode==2)
            	{
            		if(selectLevel==7 || selectLevel==8)
            		{
            			DialogConfirm.Instance.Show(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_coming_soon));
            			return;
            		}
            	}
	            ItemManager.isSpecialMode = true;
	            ItemManager.isSpecialDrone = true;

	            ItemManager.droneSpecialMode = currentMode;
	            ItemManager.levelDroneSpecial = selectLevel;

	            // Ship 1's skin is always set to the mode, along with the skin field of the ship
	            // matching selectLevel; level 1 sets only ship 1.
	            ItemManager.indexSkinSpaceship1 = currentMode;
	            switch (selectLevel)
	            {
	                case 2:
	                    ItemManager.indexSkinSpaceship2 = currentMode;
	                    break;
	                case 3:
	                    ItemManager.indexSkinSpaceship3 = currentMode;
	                    break;
	                case 4:
	                    ItemManager.indexSkinSpaceship4 = currentMode;
	                    break;
	                case 5:
	                    ItemManager.indexSkinSpaceship5 = currentMode;
	                    break;
	                case 6:
	                    ItemManager.indexSkinSpaceship6 = currentMode;
	                    break;
	                case 7:
	                    ItemManager.indexSkinSpaceship7 = currentMode;
	                    break;
	                case 8:
	                    ItemManager.indexSkinSpaceship8 = currentMode;
	                    break;
	            }
	            // The scene loads in Hide's callback, so the static fields above are already set
	            // when it starts.
	            Hide(() =>
	            {

	                GameManager.relifeInlevel = false;
	                WaitScene.Instance.LoadScene("Loading");
	            });
	        }
	        else
	        {
	            DialogConfirm.Instance.Show(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.txt_no_skins));
	        }

        }
        else
        {
            // Confirming the dialog closes the popup and loads the "Upgrade" scene.
            DialogConfirm.Instance.Show(
                LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.txt_must_have_ship)
                ,()=>{
                    Hide(() =>
                    {
                        WaitScene.Instance.LoadScene("Upgrade");
                    });
                });
        }
    }

    /// <summary>
    /// Mode 0 needs no skin. Other modes need a flag of 1 read through DecodeData, under a key
    /// built from GAMESTATE.SKIN, a ship number and the mode. Level 1 uses ship number 1 and other
    /// levels use selectLevel + 3, so level 2 checks ship 5.
    /// </summary>
    private bool CheckRequireSkin()
    {
    	if(currentMode!=0)
    	{
    		if(selectLevel==1)
    		{
    			if(DecodeData.Get(GAMESTATE.SKIN + (selectLevel) +"" + currentMode, 0)==1)
    			{
    				return true;
    				
    			}
    			else
    			{
    				return false;
    			}
    		}
    		else
    		{
    			if(DecodeData.Get(GAMESTATE.SKIN + (selectLevel+3) +"" + currentMode, 0)==1)
    			{
    				return true;
    				
    			}
    			else
    			{
    				return false;
    			}
    		}
    	}
    	else
    	{
    		return true;
    	}
    }
}
