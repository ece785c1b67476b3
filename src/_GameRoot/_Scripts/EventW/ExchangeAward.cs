/*
 * Represents one reward tier in an event shop, where the player trades event coins for a fixed
 * bundle. acoinexchange is the tier's price and task picks the bundle. currentAcoin must hold the
 * player's balance before exchange runs, because the new balance is computed from it. review sets
 * the tier's look: locked when it is unaffordable, or swapped for a done object once it is claimed
 * or its item is already owned. ClickExchange checks the stored balance, records the claim in
 * PlayerPrefs, grants the bundle, deducts the price through exchange and shows the reward.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class ExchangeAward : MonoBehaviour
{
    public Text AcoinExchange;

    /// <summary>
    /// Price in event coins; it is also part of the claim key and of the owned-item switch in
    /// review.
    /// </summary>
    public int acoinexchange;
    public int currentAcoin;

    public GameObject deactive;

    public GameObject exchageDone;

    public Manager manager;
    
    /// <summary>
    /// Bundle selector from 1 to 10 for ClickExchange; any other value only sends analytics and
    /// sets the claim key.
    /// </summary>
    public int task;
    void Start()
    {
        AcoinExchange.text = acoinexchange.ToString();
    }

    private void OnEnable()
    {
        AcoinExchange.text = acoinexchange.ToString();
    }

    public void exchange()
    {
        // A balance of 8000 with price 6000 stores 2000 under "coin" plus the event name, then
        // passes the same value to manager.reload.
        int after_exchange = currentAcoin - acoinexchange;
        DecodeData.Set("coin" + GAMESTATE.nameEvent, after_exchange);
        Debug.Log(after_exchange);
        manager.reload(after_exchange);
        
    }

    public void review()
    {
        // The claim key joins "PackEvent", the event name and the price, so price 6000 reads
        // PackEvent<name>6000; 0 means unclaimed.
        if (PlayerPrefs.GetInt("PackEvent" + GAMESTATE.nameEvent + acoinexchange,0) == 0)
        {
            if (currentAcoin < acoinexchange)
            {
                deactive.SetActive(true);
            }
            else
            {
                deactive.SetActive(false);
            }
        }
        else
        {
            exchageDone.SetActive(true);
            gameObject.SetActive(false);
        }
        
        
        // Even an unclaimed tier is marked done when its item is already owned: 6000 needs the
        // slow-bullet card at 2 or more, 20000 skin 32, 30000 the damage card at 4 or more, 50000
        // super wing 5. Other prices skip this.
        switch (acoinexchange)
        {
            case 6000:
                if (DecodeData.Get(GAMESTATE.CARD_SLOW_BULLET, 0) >= 2)
                {
                    exchageDone.SetActive(true);
                    gameObject.SetActive(false);
                }

                break;
            case 20000:
                if (DecodeData.Get(GAMESTATE.SKIN + 32, 0) == 1)
                {
                    exchageDone.SetActive(true);
                    gameObject.SetActive(false);
                }

                break;
            case 30000:
                if (DecodeData.Get(GAMESTATE.CARD_DAMAGE, 0) >= 4)
                {
                    exchageDone.SetActive(true);
                    gameObject.SetActive(false);

                }

                break;
            case 50000:
                if (Singleton<ItemManager>.Instance.GetSuperWing(5) == 1)
                {
                    exchageDone.SetActive(true);
                    gameObject.SetActive(false);

                }

                break;
            
        }
    }


    public void ClickExchange()
    {
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
       
        // The gate reads the stored balance, while the deduction in exchange uses currentAcoin.
        if (DecodeData.Get("coin" + GAMESTATE.nameEvent, 0) >= acoinexchange)
        {
            Singleton<AnalysticManager>.Instance.CollectAwardEvent(task);
            // Task 10 sets its claim key only after its level check passes, so a refused attempt
            // can be tried again.
            if (task != 10)
            {
                PlayerPrefs.SetInt("PackEvent" + GAMESTATE.nameEvent + acoinexchange, 1);
            }
            
            switch (task)
            {
                case 1:
                {
                    
                    Singleton<GoldInapp>.Instance.UpdateGold(1000, CollectGold.Event);
                    ItemManager.numPower++;
                    Singleton<ItemManager>.Instance.UpdateNumPower(false);
                    exchange();
                    // The second array gives one amount for each entry of the first.
                    UIRewardAll.instance.ShowItem(new[] {ITEM_TYPE.Gold, 3}, new[] {1000, 1});
                    break;
                }
                case 2:
                {
                    
                    Singleton<GoldInapp>.Instance.UpdateCrystal(2, CollectCrystal.Event); 
                    ItemManager.numBoom += 2;
                    Singleton<ItemManager>.Instance.UpdateNumBoom(false);
                    exchange();
                    UIRewardAll.instance.ShowItem(new[] {ITEM_TYPE.Crystal, 33}, new[] {2, 2});
                    break;
                }
                case 3:
                {
                    Singleton<GoldInapp>.Instance.UpdateGold(4000, CollectGold.Event);
                    ItemManager.numShield += 3;
                    Singleton<ItemManager>.Instance.UpdateNumShield(false);
                    exchange();
                    UIRewardAll.instance.ShowItem(new[] {ITEM_TYPE.Gold, 5}, new[] {4000, 3});
                    break;
                }
                case 4:
                {
                    Singleton<GoldInapp>.Instance.UpdateCrystal(5, CollectCrystal.Event);
                    ItemManager.numLife += 5;
                    Singleton<ItemManager>.Instance.UpdateNumLife(false);
                    exchange();
                    UIRewardAll.instance.ShowItem(new[] {ITEM_TYPE.Crystal, 6}, new[] {5, 5});
                    break;
                }
                case 5:
                {
                    Singleton<GoldInapp>.Instance.UpdateGold(10000, CollectGold.Event);
                    Singleton<GoldInapp>.Instance.UpdateCrystal(10, CollectCrystal.Event);
                    exchange();
                    UIRewardAll.instance.ShowItem(new[] {ITEM_TYPE.Crystal, ITEM_TYPE.Gold}, new[] {10, 10000});
                    break;
                }
                case 6:
                {
                    // Sets the card to 2, the level that review tests for at price 6000.
                    DecodeData.Set(GAMESTATE.CARD_SLOW_BULLET, 2); 
                    exchange();
                    UIRewardAll.instance.ShowItem(new[] {41}, new int[1]);
                    break;
                }
                case 7:
                {
                    Singleton<GoldInapp>.Instance.UpdateCrystal(30, CollectCrystal.Event);
                    Singleton<ItemManager>.Instance.AddEpicChest(2);
                    exchange();
                    UIRewardAll.instance.ShowItem(new[] {ITEM_TYPE.Crystal, ITEM_TYPE.EPIC_BOX}, new[] {30, 2});
                    break;
                }
                case 8:
                {
                    // Skin 32's flag, which review tests at price 20000.
                    DecodeData.Set(GAMESTATE.SKIN + 32
                        , 1);
                    exchange();
                    // Cases 8 and 10 show a done dialog instead of the reward panel.
                    SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.btn_done));
                    break;
                }
                case 9:
                {
                    DecodeData.Set(GAMESTATE.CARD_DAMAGE, 4);
                    exchange();
                    UIRewardAll.instance.ShowItem(new[] {42}, new int[1]);
                    break;
                }
                case 10:
                {
                    // The event level is stored under "Level" plus the event name, defaults to 1
                    // and must exceed 10.
                    if (DecodeData.Get("Level" + GAMESTATE.nameEvent, 1) > 10)
                    {
                        exchange();
                        Singleton<ItemManager>.Instance.SetSuperWing(5,1);
                        Singleton<ItemManager>.Instance.SetSuperWingUsing(5);
                        SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.btn_done));
                        PlayerPrefs.SetInt("PackEvent" + GAMESTATE.nameEvent + acoinexchange, 1);
                    }
                    else
                    {
                        // When the level check fails, no coins are deducted and nothing is
                        // claimed.
                        SingletonPopup<DialogConfirm>.Instance.Show("Carnival Wings require defeat boss level 10 to UNLOCK");
                    }
                    
                    break;
                }
            }
        }
    }
}
