/*
 * Runs a popup where the player picks one optional ship to start with, from nine buttons tied to
 * the stored counts "NumSpaceship2" through "NumSpaceship10". The pick lives in the shared static
 * ItemManager.startShip, which is 0 for no ship and k for the ship on button k-1. Each pick uses
 * up one stored count, uses free VIP access, or is bought with gold through DialogBuyItem.
 * Clicking the chosen ship again puts its count back and clears the pick. Start returns any
 * earlier pick to storage and scales prices by campaign difficulty, UpdateItem redraws the count
 * labels, and UICustomItem shows the chosen ship's image.
 */
using ABIPlugins;
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class UIChooseSpaceship : SingletonPopup<UIChooseSpaceship>
{
  /// <summary>
  /// Gold price for each of the nine buttons, by button index. Ships 4 to 10 charge this price when
  /// their stored flag from UpgradeWP.GetSpaceShipPrefsNew reads 1. Entries 0 and 1 are never read,
  /// because ships 2 and 3 always charge costShip. Start rescales the values in place.
  /// </summary>
  private int[] costShipUnlock = new int[9]
  {
      500,
      500,
      1500,
      2000,
      2500,
      3000,
      3500,
      4000,
      5000
  };
  /// <summary>
  /// Default gold price per button index, charged when the player has no stored count and no VIP
  /// access. For ships 4 to 10 it applies whenever the stored flag is not 1, including the default
  /// 0.
  /// </summary>
  private int[] costShip = new int[9]
  {
      500,
      500,
      2000,
      3000,
      4000,
      5000,
      6000,
      8000,
      10000
  };
  /// <summary>
  /// Nine buttons expected in order, with button k firing the handler for ship k+2. Start indexes 0
  /// to 8 directly, so an array with fewer entries throws there.
  /// </summary>
  public Button[] btnSpaceship;
  /// <summary>
  /// Count labels parallel to btnSpaceship. UpdateItem indexes it by button index and by
  /// btnSpaceship.Length minus 1, 2 and 3, so it must be at least as long as the button array.
  /// </summary>
  public Text[] txtCountSpaceship;
  public Button btnOk;

  private void Start()
  {
    // Button index i selects ship i+2, which sets ItemManager.startShip to i+1 and uses the key
    // "NumSpaceship"+(i+2). Each handler hardcodes this offset, so reordering buttons means
    // changing handlers too.
    this.btnSpaceship[0].onClick.AddListener(() => this.HandlerClickSpaceship2());
    this.btnSpaceship[1].onClick.AddListener(() => this.HandlerClickSpaceship3());
    this.btnSpaceship[2].onClick.AddListener(() => this.HandlerClickSpaceship4());
    this.btnSpaceship[3].onClick.AddListener(() => this.HandlerClickSpaceship5());
    this.btnSpaceship[4].onClick.AddListener(() => this.HandlerClickSpaceship6());
    this.btnSpaceship[5].onClick.AddListener(() => this.HandlerClickSpaceship7());
    this.btnSpaceship[6].onClick.AddListener(() => this.HandlerClickSpaceship8());
    this.btnSpaceship[7].onClick.AddListener(() => this.HandlerClickSpaceship9());
    this.btnSpaceship[8].onClick.AddListener(() => this.HandlerClickSpaceship10());
    this.btnOk.onClick.AddListener(() => this.ClickClose());
    // Returns the earlier pick to storage before clearing it. With startShip 3 the key is
    // "NumSpaceship4", and its count rises by one. This has to run before the reset on the next
    // line, or the key would be built from 0.
    PlayerPrefs.SetInt("NumSpaceship" + (ItemManager.startShip + 1), PlayerPrefs.GetInt("NumSpaceship" + (ItemManager.startShip + 1)) + 1);
    ItemManager.startShip = 0;
    // Shows the no-ship image so the preview matches the cleared pick.
    UICustomItem.Instance.ChangeImageSpaceship(0, false);
    this.UpdateItem();
    // Multiplier for campaign difficulty: 1.3 for level 1 and 1.6 for level 2. Any other level
    // keeps 1 and the table prices.
    float costScale = 1f;
    if (GameManager.difficultLevelCampaign == 1)
      costScale = 1.3f;
    else if (GameManager.difficultLevelCampaign == 2)
      costScale = 1.6f;
    // At normal difficulty the loop is skipped, so prices stay exactly as listed.
    if (costScale != 1.0)
    {
      for (int index = 0; index < this.costShip.Length; ++index)
      {
        // Scales the price, then rounds it down to a multiple of 500 by truncating the quotient.
        // For example, 2000 * 1.3 = 2600, and 2600 / 500 = 5.2, cast to 5, times 500 = 2500.
        // Likewise 500 * 1.3 = 650 falls back to 500, while 10000 * 1.6 = 16000 stays exact. The
        // arrays change in place, and Unity calls Start once per component, so the scale is
        // applied once.
        this.costShip[index] = (int) (this.costShip[index] * (double) costScale / 500.0) * 500;
        this.costShipUnlock[index] = (int) (this.costShipUnlock[index] * (double) costScale / 500.0) * 500;
        Debug.Log("Lock:" + this.costShip[index]);
        Debug.Log("Unlock:" + this.costShipUnlock[index]);
      }
    }
  }

  public void Show() => this.Show(null, true, null);

  /// <summary>
  /// Redraws every count label from the VIP level and the stored counts. Ships with free VIP access
  /// show ∞ at font size 60. Other ships show "x" and the stored count, which reads 0 when the key
  /// is missing.
  /// </summary>
  private void UpdateItem()
  {
    for (int index = 0; index < this.btnSpaceship.Length; ++index)
    {
      // Ships 2 and 3 (indices 0 and 1) are free from VIP 3. Above VIP 5, indices below vip-3 are
      // free as well, so VIP 7 frees indices 0 to 3, which are ships 2 to 5. These thresholds
      // match the free-use checks in the click handlers.
      if (ItemManager.vip > 2 && index < 2)
      {
        this.txtCountSpaceship[index].text = "∞";
        this.txtCountSpaceship[index].fontSize = 60;
        this.txtCountSpaceship[index].resizeTextMaxSize = 60;
      }
      else if (ItemManager.vip > 5 && index < ItemManager.vip - 3)
      {
        this.txtCountSpaceship[index].text = "∞";
        this.txtCountSpaceship[index].fontSize = 60;
        this.txtCountSpaceship[index].resizeTextMaxSize = 60;
      }
      else
        this.txtCountSpaceship[index].text = string.Format("x{0}", PlayerPrefs.GetInt("NumSpaceship" + (index + 2), 0));
      // From VIP 10, 11 and 12, the last three labels (ships 8, 9 and 10) are forced to ∞. The
      // checks sit inside the loop, so they repeat on every pass with the same result.
      if (ItemManager.vip >= 10)
      {
        this.txtCountSpaceship[this.btnSpaceship.Length - 3].text = "∞";
        this.txtCountSpaceship[this.btnSpaceship.Length - 3].fontSize = 60;
        this.txtCountSpaceship[this.btnSpaceship.Length - 3].resizeTextMaxSize = 60;
      }
      if (ItemManager.vip >= 11)
      {
        this.txtCountSpaceship[this.btnSpaceship.Length - 2].text = "∞";
        this.txtCountSpaceship[this.btnSpaceship.Length - 2].fontSize = 60;
        this.txtCountSpaceship[this.btnSpaceship.Length - 2].resizeTextMaxSize = 60;
      }
      if (ItemManager.vip >= 12)
      {
        this.txtCountSpaceship[this.btnSpaceship.Length - 1].text = "∞";
        this.txtCountSpaceship[this.btnSpaceship.Length - 1].fontSize = 60;
        this.txtCountSpaceship[this.btnSpaceship.Length - 1].resizeTextMaxSize = 60;
      }
    }
  }

  /// <summary>
  /// Shows the chosen ship's image, where index+1 matches the startShip value. It then refreshes
  /// the labels so the used-up count appears, and hides the popup.
  /// </summary>
  private void UpdateValue(int index)
  {
    UICustomItem.Instance.ChangeImageSpaceship(index + 1, true);
    this.UpdateItem();
    this.Hide();
  }

  /// <summary>
  /// Shared end of every selection path. It stores the pick as index+1 before UpdateValue refreshes
  /// the image and labels.
  /// </summary>
  private void SetStartSpaceShip(int index)
  {
    ItemManager.startShip = index + 1;
    this.UpdateValue(index);
    this.Hide();
  }

  /// <summary>
  /// Toggle for ship 2 (button 0, startShip 1). Clicking the current pick undoes it and puts its
  /// count back. Otherwise one stored count is used, or VIP above 2 allows the pick. With neither,
  /// a buy dialog opens at costShip[0].
  /// </summary>
  private void HandlerClickSpaceship2()
  {
    Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
    if (ItemManager.startShip == 1)
    {
      ItemManager.startShip = 0;
      PlayerPrefs.SetInt("NumSpaceship2", PlayerPrefs.GetInt("NumSpaceship2", 0) + 1);
      this.UpdateItem();
      UICustomItem.Instance.ChangeImageSpaceship(0, false);
    }
    else if (PlayerPrefs.GetInt("NumSpaceship2", 0) > 0 || ItemManager.vip > 2)
    {
      // The count is taken before SetStartSpaceShip, so the label refresh inside UpdateValue
      // already shows the lower value. The VIP path also takes a count here.
      PlayerPrefs.SetInt("NumSpaceship2", PlayerPrefs.GetInt("NumSpaceship2", 0) - 1);
      this.SetStartSpaceShip(0);
    }
    else
      DialogBuyItem.Instance.Show(5, this.costShip[0], () =>
      {
        // Runs when the buy dialog is confirmed. Gold is checked first and then spent, and the
        // ship is selected without adding to its stored count. When gold is short, a confirm
        // dialog opens instead, and its yes action opens DialogInapp.
        if (Singleton<GoldInapp>.Instance.CheckGold(this.costShip[0]))
        {
          Singleton<GoldInapp>.Instance.UpdateGold(-this.costShip[0], SpendGold.ItemInGame);
          this.SetStartSpaceShip(0);
        }
        else
          this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
      });
  }

  /// <summary>
  /// Same flow as ship 2, for ship 3: button 1, startShip 2, free above VIP 2, and price
  /// costShip[1].
  /// </summary>
  private void HandlerClickSpaceship3()
  {
    Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
    if (ItemManager.startShip == 2)
    {
      ItemManager.startShip = 0;
      PlayerPrefs.SetInt("NumSpaceship3", PlayerPrefs.GetInt("NumSpaceship3", 0) + 1);
      this.UpdateItem();
      UICustomItem.Instance.ChangeImageSpaceship(0, false);
    }
    else if (PlayerPrefs.GetInt("NumSpaceship3", 0) > 0 || ItemManager.vip > 2)
    {
      PlayerPrefs.SetInt("NumSpaceship3", PlayerPrefs.GetInt("NumSpaceship3", 0) - 1);
      this.SetStartSpaceShip(1);
    }
    else
      DialogBuyItem.Instance.Show(6, this.costShip[1], () =>
      {
        if (Singleton<GoldInapp>.Instance.CheckGold(this.costShip[1]))
        {
          Singleton<GoldInapp>.Instance.UpdateGold(-this.costShip[1], SpendGold.ItemInGame);
          this.SetStartSpaceShip(1);
        }
        else
          this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
      });
  }

  /// <summary>
  /// Ship 4 (button 2, startShip 3) uses the same toggle and stored-count steps, with free access
  /// above VIP 5. When buying, a stored flag picks the price table, and the purchase is logged to
  /// analytics.
  /// </summary>
  private void HandlerClickSpaceship4()
  {
    Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
    if (ItemManager.startShip == 3)
    {
      ItemManager.startShip = 0;
      PlayerPrefs.SetInt("NumSpaceship4", PlayerPrefs.GetInt("NumSpaceship4", 0) + 1);
      this.UpdateItem();
      UICustomItem.Instance.ChangeImageSpaceship(0, false);
    }
    else if (PlayerPrefs.GetInt("NumSpaceship4", 0) > 0 || ItemManager.vip > 5)
    {
      PlayerPrefs.SetInt("NumSpaceship4", PlayerPrefs.GetInt("NumSpaceship4", 0) - 1);
      this.SetStartSpaceShip(2);
    }
    else
    {
      // DecodeData.Get with default 0 reads the flag stored under
      // UpgradeWP.GetSpaceShipPrefsNew(4). Only the value 1 picks costShipUnlock[2]; any other
      // value picks costShip[2]. Apart from the price, the two branches run the same callback.
      if (DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(4), 0) == 1)
        DialogBuyItem.Instance.Show(7, this.costShipUnlock[2], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShipUnlock[2]))
          {
            // The analytics event fires only after the gold check passes, just before the gold is
            // spent.
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship4", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShipUnlock[2], SpendGold.ItemInGame);
            this.SetStartSpaceShip(2);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
      else
        DialogBuyItem.Instance.Show(7, this.costShip[2], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShip[2]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship4", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShip[2], SpendGold.ItemInGame);
            this.SetStartSpaceShip(2);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
    }
  }

  /// <summary>
  /// Ship 5: button 3, startShip 4, free above VIP 6. Prices come from index 3, with the flag read
  /// from GetSpaceShipPrefsNew(5).
  /// </summary>
  private void HandlerClickSpaceship5()
  {
    Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
    if (ItemManager.startShip == 4)
    {
      ItemManager.startShip = 0;
      PlayerPrefs.SetInt("NumSpaceship5", PlayerPrefs.GetInt("NumSpaceship5", 0) + 1);
      this.UpdateItem();
      UICustomItem.Instance.ChangeImageSpaceship(0, false);
    }
    else if (PlayerPrefs.GetInt("NumSpaceship5", 0) > 0 || ItemManager.vip > 6)
    {
      PlayerPrefs.SetInt("NumSpaceship5", PlayerPrefs.GetInt("NumSpaceship5", 0) - 1);
      this.SetStartSpaceShip(3);
    }
    else
    {
      if (DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(5), 0) == 1)
        DialogBuyItem.Instance.Show(8, this.costShipUnlock[3], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShipUnlock[3]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship5", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShipUnlock[3], SpendGold.ItemInGame);
            this.SetStartSpaceShip(3);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
      else
        DialogBuyItem.Instance.Show(8, this.costShip[3], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShip[3]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship5", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShip[3], SpendGold.ItemInGame);
            this.SetStartSpaceShip(3);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
    }
  }

  /// <summary>
  /// Ship 6: button 4, startShip 5, free above VIP 7. Prices come from index 4, with the flag read
  /// from GetSpaceShipPrefsNew(6).
  /// </summary>
  private void HandlerClickSpaceship6()
  {
    Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
    if (ItemManager.startShip == 5)
    {
      ItemManager.startShip = 0;
      PlayerPrefs.SetInt("NumSpaceship6", PlayerPrefs.GetInt("NumSpaceship6", 0) + 1);
      this.UpdateItem();
      UICustomItem.Instance.ChangeImageSpaceship(0, false);
    }
    else if (PlayerPrefs.GetInt("NumSpaceship6", 0) > 0 || ItemManager.vip > 7)
    {
      PlayerPrefs.SetInt("NumSpaceship6", PlayerPrefs.GetInt("NumSpaceship6", 0) - 1);
      this.SetStartSpaceShip(4);
    }
    else
    {
      if (DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(6), 0) == 1)
        DialogBuyItem.Instance.Show(9, this.costShipUnlock[4], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShipUnlock[4]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship6", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShipUnlock[4], SpendGold.ItemInGame);
            this.SetStartSpaceShip(4);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
      else
        DialogBuyItem.Instance.Show(9, this.costShip[4], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShip[4]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship6", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShip[4], SpendGold.ItemInGame);
            this.SetStartSpaceShip(4);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
    }
  }

  /// <summary>
  /// Ship 7: button 5, startShip 6, free from VIP 9, so VIP 8 does not qualify. Prices come from
  /// index 5.
  /// </summary>
  private void HandlerClickSpaceship7()
  {
    Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
    if (ItemManager.startShip == 6)
    {
      ItemManager.startShip = 0;
      PlayerPrefs.SetInt("NumSpaceship7", PlayerPrefs.GetInt("NumSpaceship7", 0) + 1);
      this.UpdateItem();
      UICustomItem.Instance.ChangeImageSpaceship(0, false);
    }
    else if (PlayerPrefs.GetInt("NumSpaceship7", 0) > 0 || ItemManager.vip >= 9)
    {
      PlayerPrefs.SetInt("NumSpaceship7", PlayerPrefs.GetInt("NumSpaceship7", 0) - 1);
      this.SetStartSpaceShip(5);
    }
    else
    {
      if (DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(7), 0) == 1)
        DialogBuyItem.Instance.Show(10, this.costShipUnlock[5], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShipUnlock[5]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship7", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShipUnlock[5], SpendGold.ItemInGame);
            this.SetStartSpaceShip(5);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
      else
        DialogBuyItem.Instance.Show(10, this.costShip[5], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShip[5]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship7", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShip[5], SpendGold.ItemInGame);
            this.SetStartSpaceShip(5);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
    }
  }

  /// <summary>
  /// Ship 8: button 6, startShip 7, free from VIP 10. Prices come from index 6.
  /// </summary>
  private void HandlerClickSpaceship8()
  {
    Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
    if (ItemManager.startShip == 7)
    {
      ItemManager.startShip = 0;
      PlayerPrefs.SetInt("NumSpaceship8", PlayerPrefs.GetInt("NumSpaceship8", 0) + 1);
      this.UpdateItem();
      UICustomItem.Instance.ChangeImageSpaceship(0, false);
    }
    else if (PlayerPrefs.GetInt("NumSpaceship8", 0) > 0 || ItemManager.vip >= 10)
    {
      PlayerPrefs.SetInt("NumSpaceship8", PlayerPrefs.GetInt("NumSpaceship8", 0) - 1);
      this.SetStartSpaceShip(6);
    }
    else
    {
      if (DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(8), 0) == 1)
        DialogBuyItem.Instance.Show(11, this.costShipUnlock[6], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShipUnlock[6]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship8", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShipUnlock[6], SpendGold.ItemInGame);
            this.SetStartSpaceShip(6);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
      else
        DialogBuyItem.Instance.Show(11, this.costShip[6], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShip[6]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship8", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShip[6], SpendGold.ItemInGame);
            this.SetStartSpaceShip(6);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
    }
  }

  /// <summary>
  /// Ship 9: button 7, startShip 8, free from VIP 11. Prices come from index 7.
  /// </summary>
  private void HandlerClickSpaceship9()
  {
    Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
    if (ItemManager.startShip == 8)
    {
      ItemManager.startShip = 0;
      PlayerPrefs.SetInt("NumSpaceship9", PlayerPrefs.GetInt("NumSpaceship9", 0) + 1);
      this.UpdateItem();
      UICustomItem.Instance.ChangeImageSpaceship(0, false);
    }
    else if (PlayerPrefs.GetInt("NumSpaceship9", 0) > 0 || ItemManager.vip >= 11)
    {
      PlayerPrefs.SetInt("NumSpaceship9", PlayerPrefs.GetInt("NumSpaceship9", 0) - 1);
      this.SetStartSpaceShip(7);
    }
    else
    {
      if (DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(9), 0) == 1)
        DialogBuyItem.Instance.Show(12, this.costShipUnlock[7], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShipUnlock[7]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship9", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShipUnlock[7], SpendGold.ItemInGame);
            this.SetStartSpaceShip(7);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
      else
        DialogBuyItem.Instance.Show(12, this.costShip[7], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShip[7]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship9", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShip[7], SpendGold.ItemInGame);
            this.SetStartSpaceShip(7);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
    }
  }

  /// <summary>
  /// Ship 10: button 8, startShip 9, free from VIP 12. Prices come from index 8, the largest
  /// entries in both tables.
  /// </summary>
  private void HandlerClickSpaceship10()
  {
    Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
    if (ItemManager.startShip == 9)
    {
      ItemManager.startShip = 0;
      PlayerPrefs.SetInt("NumSpaceship10", PlayerPrefs.GetInt("NumSpaceship10", 0) + 1);
      this.UpdateItem();
      UICustomItem.Instance.ChangeImageSpaceship(0, false);
    }
    else if (PlayerPrefs.GetInt("NumSpaceship10", 0) > 0 || ItemManager.vip >= 12)
    {
      PlayerPrefs.SetInt("NumSpaceship10", PlayerPrefs.GetInt("NumSpaceship10", 0) - 1);
      this.SetStartSpaceShip(8);
    }
    else
    {
      if (DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(10), 0) == 1)
        DialogBuyItem.Instance.Show(13, this.costShipUnlock[8], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShipUnlock[8]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship10", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShipUnlock[8], SpendGold.ItemInGame);
            this.SetStartSpaceShip(8);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
      else
        DialogBuyItem.Instance.Show(13, this.costShip[8], () =>
        {
          if (Singleton<GoldInapp>.Instance.CheckGold(this.costShip[8]))
          {
            Singleton<AnalysticManager>.Instance.CustomItem("Spaceship10", string.Empty);
            Singleton<GoldInapp>.Instance.UpdateGold(-this.costShip[8], SpendGold.ItemInGame);
            this.SetStartSpaceShip(8);
          }
          else
            this.ShowDialog(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_not_enough_gold), () => DialogInapp.Instance.Show(0, true), null);
        });
    }
  }

  /// <summary>
  /// Closing with OK resets only the preview image to no ship. ItemManager.startShip and the stored
  /// counts are left as they are.
  /// </summary>
  private void ClickClose()
  {
    Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
    UICustomItem.Instance.ChangeImageSpaceship(0, false);
    this.Hide();
  }

  /// <summary>
  /// Thin wrapper over DialogConfirm, so the handlers pass only a message and actions. NoAction
  /// defaults to null.
  /// </summary>
  public void ShowDialog(string mes, System.Action YesAction, System.Action NoAction = null) => DialogConfirm.Instance.Show(mes, YesAction, NoAction, string.Empty);
}
