/*
 * Runs the 1v1 PvP betting popup, where the player either joins a quick match or creates a room
 * that has a code, betting gold or crystal. Show picks a button layout by combat power, then
 * rewires the six bet buttons for quick-play or create mode and opens the popup. Each click
 * handler checks level and connection through CheckPlayCondition, then checks the balance and
 * hides the popup, doing the real work in the hide callback. Quick play resolves room filters
 * through GetQuickRoomFilter, which answers asynchronously, before calling QuickPlay, while create
 * mode derives a room code and calls CreateRoomWithCode. The static helpers are shared with the
 * 1v3 and 2v2 popups, and the "PvP1Played" preference set here gates those modes.
 */
using System;
using ABIPlugins;
using AbiClientLib;
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class UIQuickPlay1vs1 : SingletonPopup<UIQuickPlay1vs1>
{
	/// <summary>
	/// Crystal stake that switches a mode to its Super variant, and the only stake CheckCPCrazyMode
	/// accepts; the 1v3 and 2v2 popups use it too.
	/// </summary>
	public const int PVP_CRAZY_CRYSTAL = 7;

	/// <summary>
	/// Slot anchors for the bet buttons: ShowGroup1Button and ShowGroup2Button move button i onto
	/// slot i, so this needs at least as many entries as the longer button group.
	/// </summary>
	public Transform[] groupPositions;

	public Transform[] group1Buttons;

	public Transform[] group2Buttons;

	public GameObject groupButton;

	public GameObject groupHelp;

	public Button btnHelpOK;

	public Button btnClose;

	public Button btnGold20k;

	public Button btnGold1000;

	public Button btnGold3000;

	public Button btnGold5000;

	public Button btnCrystal4;

	public Button btnCrystal7;

	public Button btnHelp;

	public Text txtTittle;

	/// <summary>
	/// Only the close and help buttons are wired here, once; the bet buttons are rewired on every
	/// Show because their handlers depend on isCreate.
	/// </summary>
	private void Start()
	{
		btnClose.onClick.AddListener(delegate
		{
			ClickClose();
		});
		btnHelp.onClick.AddListener(delegate
		{
			ClickHelpPvPCrazy();
		});
		btnHelpOK.onClick.AddListener(delegate
		{
			OnClickHelpOK();
		});
	}

	/// <summary>
	/// Players with 70000 combat power or more get the second button group; for example 69999 shows
	/// group 1. Neither layout method deactivates the other group.
	/// </summary>
	public void Show(bool isCreate)
	{
		if (ItemManager.combatPower >= 70000)
		{
			ShowGroup2Button();
		}
		else
		{
			ShowGroup1Button();
		}
		// Listeners are cleared first because Show can run many times on the same instance, and
		// each run would otherwise stack another handler on every button.
		btnGold1000.onClick.RemoveAllListeners();
		btnGold3000.onClick.RemoveAllListeners();
		btnGold5000.onClick.RemoveAllListeners();
		btnGold20k.onClick.RemoveAllListeners();
		btnCrystal4.onClick.RemoveAllListeners();
		btnCrystal7.onClick.RemoveAllListeners();
		if (!isCreate)
		{
			btnGold1000.onClick.AddListener(delegate
			{
				ClickGoldQuickPlay(1000);
			});
			btnGold3000.onClick.AddListener(delegate
			{
				ClickGoldQuickPlay(3000);
			});
			btnGold5000.onClick.AddListener(delegate
			{
				ClickGoldQuickPlay(10000);
			});
			btnGold20k.onClick.AddListener(delegate
			{
				ClickGoldQuickPlay(20000);
			});
			btnCrystal4.onClick.AddListener(delegate
			{
				ClickOnlineCrystal(4);
			});
			btnCrystal7.onClick.AddListener(delegate
			{
				ClickOnlineCrystal(PVP_CRAZY_CRYSTAL);
			});
			txtTittle.text = LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.btn_quick_play);
		}
		else
		{
			btnGold1000.onClick.AddListener(delegate
			{
				ClickGoldQuickPlay(1000, true);
			});
			btnGold3000.onClick.AddListener(delegate
			{
				ClickGoldQuickPlay(3000, true);
			});
			btnGold5000.onClick.AddListener(delegate
			{
				ClickGoldQuickPlay(10000, true);
			});
			btnGold20k.onClick.AddListener(delegate
			{
				ClickGoldQuickPlay(20000, true);
			});
			btnCrystal4.onClick.AddListener(delegate
			{
				ClickOnlineCrystal(4, true);
			});
			btnCrystal7.onClick.AddListener(delegate
			{
				ClickOnlineCrystal(PVP_CRAZY_CRYSTAL, true);
			});
			txtTittle.text = LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.btn_create_room);
		}
		// Opens the popup through the base-class overload once the buttons are wired.
		Show(null, true);
	}

	private void ClickGoldQuickPlay(int gold, bool isCreate = false)
	{
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
		// Asks for campaign level 4 and a connection; mode1vs1 true skips the "PvP1Played" gate,
		// since this is the mode that sets it.
		if (!CheckPlayCondition(4, 0, true))
		{
			return;
		}
		if (Singleton<GoldInapp>.Instance.CheckGold(gold))
		{
			// Two-player gold config. Quick play fills in roomFilters later, in the callback;
			// create mode also fills in password.
			PvPGameConfig config = PvPGameConfig.CreateGameConfig(2, gold, BetType.Gold, string.Empty, PVPType.PvP1vs1, 3);
			GameManager.difficultLevelCampaign = 0;
			if (!isCreate)
			{
				// The popup hides first, and matchmaking starts only in the hide callback, so it
				// runs after the popup has closed.
				Hide(delegate
				{
					GetQuickRoomFilter(config, ItemManager.combatPower, delegate(int[] roomFilter)
					{
						ItemManager.ParsePvPRandomConfig(ref config);
						// This flag lets CheckPlayCondition pass later for the modes that don't
						// pass mode1vs1.
						PlayerPrefs.SetInt("PvP1Played", 1);
						config.roomFilters = roomFilter;
						TSingleton<PvPGameFlowHandler>.Instance.QuickPlay(config);
						Singleton<AnalysticManager>.Instance.PlayMode(ModePlay.PvP2);
					});
				});
				return;
			}
			Hide(delegate
			{
				PlayerPrefs.SetInt("PvP1Played", 1);
				// The room code comes only from the stake, so two rooms at the same gold amount
				// get the same code.
				config.password = RoomCodeFactory.CoinToRoomCode(gold).ToString();
				config.roomFilters = GetCreateRoomFilter();
				TSingleton<PvPGameFlowHandler>.Instance.CreateRoomWithCode(config);
				Singleton<AnalysticManager>.Instance.PlayMode(ModePlay.PvP2);
			});
		}
		else
		{
			// On low balance the popup still hides, then a dialog offers the in-app purchase
			// screen.
			Hide(delegate
			{
				UIQuickPlay1vs1.ShowNotEnoghGold();
			});
		}
	}

	private void ClickOnlineCrystal(int crystal, bool isCreate = false)
	{
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
		// Example: crystal 7 gives PvP1vs1Super, which GetQuickRoomFilter maps to fixed filter
		// 10000; crystal 4 gives PvP1vs1.
		PVPType pvpType = crystal != PVP_CRAZY_CRYSTAL ? PVPType.PvP1vs1 : PVPType.PvP1vs1Super;
		PvPGameConfig config = PvPGameConfig.CreateGameConfig(2, crystal, BetType.Crystal, string.Empty, pvpType, 3);
		if (!CheckPlayCondition(4, 0, true))
		{
			return;
		}
		if (Singleton<GoldInapp>.Instance.CheckCrystal(crystal))
		{
			if (crystal == PVP_CRAZY_CRYSTAL)
			{
				// Crazy mode needs at least 200000 combat power on top of the crystal balance.
				if (!CheckCPCrazyMode(crystal, 200000))
				{
					return;
				}
				// These ItemManager statics are set before the popup hides, so they are already in
				// place when the match config is parsed.
				ItemManager.isPvpFullSkill = true;
				ItemManager.DisableSkinSuperLeague();
			}
			GameManager.difficultLevelCampaign = 0;
			if (!isCreate)
			{
				Hide(delegate
				{
					GetQuickRoomFilter(config, ItemManager.combatPower, delegate(int[] roomFilter)
					{
						PlayerPrefs.SetInt("PvP1Played", 1);
						ItemManager.ParsePvPRandomConfig(ref config);
						config.roomFilters = roomFilter;
						TSingleton<PvPGameFlowHandler>.Instance.QuickPlay(config);
						Singleton<AnalysticManager>.Instance.PlayMode(ModePlay.PvP2);
					});
				});
				return;
			}
			Hide(delegate
			{
				PlayerPrefs.SetInt("PvP1Played", 1);
				config.password = RoomCodeFactory.CoinToRoomCode(crystal).ToString();
				config.roomFilters = GetCreateRoomFilter();
				TSingleton<PvPGameFlowHandler>.Instance.CreateRoomWithCode(config);
			});
		}
		else
		{
			Hide(delegate
			{
				UIQuickPlay1vs1.ShowNotEnoughCrystal();
			});
		}
	}

	/// <summary>
	/// Room filter for created rooms: RoomManager's current CP range, run through CalcDevideCPRange
	/// with true.
	/// </summary>
	public static int[] GetCreateRoomFilter()
	{
		return RoomManager.CalcDevideCPRange(true, (int)RoomManager.CalcCPRange());
	}

	/// <summary>
	/// True only while the random-ship mode is open and the mode is not a Super mode, plain 2v2 or
	/// arena; plain 1v1 and 1v3 qualify.
	/// </summary>
	public static bool IsCanPlayPVPRandomShip(PvPGameConfig config)
	{
		return TSingleton<PVPRandomModeController>.Instance.IsRandomShipOpening() && config.pvpType != PVPType.PvP1vs1Super && config.pvpType != PVPType.PvP1vs3Super && config.pvpType != PVPType.PvP2vs2Super && config.pvpType != PVPType.PvP2vs2 && config.pvpType != PVPType.PVPArena;
	}

	/// <summary>
	/// Hands its result to callbackResult as a one-element array instead of returning it. There are
	/// three paths: a random-ship server request, fixed filters for chat and Super modes, or a
	/// balance server request keyed by mode.
	/// </summary>
	public static void GetQuickRoomFilter(PvPGameConfig config, int cp, Action<int[]> callbackResult)
	{
		if (IsCanPlayPVPRandomShip(config))
		{
			UserShip userShip = UserShip.CreateData();
			Singleton<WaitScene>.Instance.ShowLoading();
			Singleton<RequestMananger>.Instance.PvPRandomTrafficBehaviour.Request(userShip, delegate(int roomFilter, int returnShip)
			{
				Singleton<WaitScene>.Instance.HideLoading();
				// -1 means the server picked no ship, so a random ship is chosen locally and its
				// number also becomes the room filter.
				if (roomFilter == -1)
				{
					returnShip = userShip.getRandomShip();
					roomFilter = returnShip;
				}
				// The ship is stored one lower than the number returned: ship 3 becomes index 2.
				ItemManager.pvpRandomShip = returnShip - 1;
				callbackResult(new int[1] { roomFilter });
			});
			return;
		}
		// Reached only when random-ship play doesn't apply, so random-ship state from an earlier
		// match is cleared before a normal match.
		ItemManager.CheckResetPVPRandomShip();
		if (config.pvpType == PVPType.PvP1vs1Chat)
		{
			callbackResult(new int[1] { 100 });
			return;
		}
		if (config.pvpType == PVPType.PvP1vs1Super)
		{
			callbackResult(new int[1] { 10000 });
			return;
		}
		if (config.pvpType == PVPType.PvP1vs3Super)
		{
			callbackResult(new int[1] { 10001 });
			return;
		}
		if (config.pvpType == PVPType.PvP2vs2Super)
		{
			callbackResult(new int[1] { 10002 });
			return;
		}
		Singleton<WaitScene>.Instance.ShowLoading();
		// Defaults to the 1v1 balance endpoint; 1v3 and 2v2 switch to their own.
		PvPBalanceTrafficBehaviour trafficBehaviour = Singleton<RequestMananger>.Instance.PvPBalanceTrafficBehaviour1Vs1;
		if (config.pvpType == PVPType.PvP1vs3)
		{
			trafficBehaviour = Singleton<RequestMananger>.Instance.PvPBalanceTrafficBehaviour1Vs3;
		}
		else if (config.pvpType == PVPType.PvP2vs2)
		{
			trafficBehaviour = Singleton<RequestMananger>.Instance.PvPBalanceTrafficBehaviour2Vs2;
		}
		trafficBehaviour.Request(cp, (int)config.pvpType, config.bet, config.betType, config.maxPlayer, string.Empty, delegate(int returnIndex, string msg, string actionLink)
		{
			Singleton<WaitScene>.Instance.HideLoading();
			// A server message takes precedence over any index; when one is shown, callbackResult
			// is not called and the caller's flow ends there.
			if (!string.IsNullOrEmpty(msg))
			{
				HandlerMessage(msg, actionLink);
			}
			else if (returnIndex != -1)
			{
				callbackResult(new int[1] { returnIndex });
			}
			else if (config.pvpType == PVPType.PvP1vs1)
			{
				callbackResult(new int[1] { 1011 });
			}
			else if (config.pvpType == PVPType.PvP1vs3)
			{
				callbackResult(new int[1] { 1012 });
			}
			else if (config.pvpType == PVPType.PvP2vs2)
			{
				callbackResult(new int[1] { 1013 });
			}
			else
			{
				callbackResult(new int[1] { 1015 });
			}
		});
	}

	/// <summary>
	/// Moves each button of the group onto its matching slot and activates it.
	/// </summary>
	public void ShowGroup1Button()
	{
		for (int i = 0; i < group1Buttons.Length; i++)
		{
			group1Buttons[i].position = groupPositions[i].position;
			group1Buttons[i].gameObject.SetActive(true);
		}
	}

	public void ShowGroup2Button()
	{
		for (int i = 0; i < group2Buttons.Length; i++)
		{
			group2Buttons[i].position = groupPositions[i].position;
			group2Buttons[i].gameObject.SetActive(true);
		}
	}

	public void OnClickHelpOK()
	{
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
		groupHelp.SetActive(false);
		groupButton.SetActive(true);
	}

	/// <summary>
	/// Checks in order: campaign level, connection, then the "PvP1Played" flag (skipped when
	/// mode1vs1 is true), then combat power (skipped when minCP is 0). The first failure returns
	/// false; every failure except the connection check shows a dialog from here. Example: (8,
	/// 70000) with level 9, flag set and CP 60000 fails at the CP check.
	/// </summary>
	public static bool CheckPlayCondition(int minLevel, int minCP = 0, bool mode1vs1 = false)
	{
		if (DecodeData.Get(GAMESTATE.LEVEL, 0) < minLevel)
		{
			SingletonPopup<DialogConfirm>.Instance.Show(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_pass_x_lv_campaign_first, minLevel));
			return false;
		}
		if (!RoomManager.CheckConnection())
		{
			return false;
		}
		if (!mode1vs1 && PlayerPrefs.GetInt("PvP1Played", 0) == 0)
		{
			SingletonPopup<DialogConfirm>.Instance.Show(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.text_noti_play_pvp1_first));
			return false;
		}
		if (minCP != 0 && ItemManager.combatPower < minCP)
		{
			string localizedValue = LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.txt_cp_at_least_x, minCP);
			// The CP is passed to the localization lookup and then formatted into the text again
			// with string.Format.
			SingletonPopup<DialogConfirm>.Instance.Show(string.Format(localizedValue, minCP));
			return false;
		}
		return true;
	}

	private void ClickClose()
	{
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
		Hide();
	}

	private void ClickHelpPvPCrazy()
	{
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
		groupHelp.SetActive(true);
		groupButton.SetActive(false);
	}

	/// <summary>
	/// With a link, confirming the dialog opens it as a URL; an empty msg shows nothing.
	/// </summary>
	public static void HandlerMessage(string msg, string actionLink)
	{
		if (!string.IsNullOrEmpty(msg))
		{
			if (!string.IsNullOrEmpty(actionLink))
			{
				SingletonPopup<DialogConfirm>.Instance.Show(msg, delegate
				{
					Application.OpenURL(actionLink);
				});
			}
			else
			{
				SingletonPopup<DialogConfirm>.Instance.Show(msg);
			}
		}
	}

	/// <summary>
	/// Confirming opens the in-app dialog with argument 3; the gold version below passes 0.
	/// </summary>
	public static void ShowNotEnoughCrystal()
	{
		SingletonPopup<DialogConfirm>.Instance.Show(LocalizationManager.Instance.GetLocalizedValue("msg_not_enough_crystal"), delegate
		{
			SingletonPopup<DialogInapp>.Instance.Show(3, true);
		});
	}

	public static void ShowNotEnoghGold()
	{
		SingletonPopup<DialogConfirm>.Instance.Show(LocalizationManager.Instance.GetLocalizedValue("msg_not_enough_gold"), delegate
		{
			SingletonPopup<DialogInapp>.Instance.Show(0, true);
		});
	}

	/// <summary>
	/// Returns false for any stake other than PVP_CRAZY_CRYSTAL, so callers only use it on the
	/// crazy-mode branch; the CP check is against cp.
	/// </summary>
	public static bool CheckCPCrazyMode(int crystal, int cp)
	{
		if (crystal == PVP_CRAZY_CRYSTAL)
		{
			if (ItemManager.combatPower < cp)
			{
				string localizedValue = LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.txt_cp_at_least_x, 200000);
				SingletonPopup<DialogConfirm>.Instance.Show(string.Format(localizedValue, cp));
				return false;
			}
			return true;
		}
		return false;
	}
}
