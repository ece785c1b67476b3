/*
 * Runs a two-player clan PvP room. OnClickCreate and OnClickJoin pick the bet, build the same
 * config, store maxPlayer, then connect and create or join the room by code. InitLocalPlayerData
 * builds the local profile, using maxPlayer for lives and win percentage. It publishes the profile
 * in PvPGameManager.playerData, which StartLoadingGameScene sends to the room. CreateLevelData
 * generates levels as JSON, and OnReceivedSyncLevelDataEvent loads received JSON into the same
 * generator.
 */
using Localization;

public class ClanRoomManager : PvPRoomMonoBehaviour {
	/// <summary>
	/// Set from the config by OnClickCreate or OnClickJoin (2 here). It stays 0 until then, so
	/// InitLocalPlayerData must run after one of them to get three lives.
	/// </summary>
	int maxPlayer = 0;

	public override string CreateLevelData()
	{
		string jsonLevelData = string.Empty;

		// The generator clamps this range into Range_1..Range_5 before using it.
		CPRange cpRange = RoomManager.CalcCPRange();

		TSingleton<PvPLevelGenerator>.Instance.CreateLevelData(cpRange);

		jsonLevelData = TSingleton<PvPLevelGenerator>.Instance.ToJsonString();
		return jsonLevelData;
	}

	/// <summary>
	/// Positive amounts are logged as clan PvP income and zero or negative amounts as spending, in
	/// crystals or gold by bet type. The signed amount is passed through unchanged.
	/// </summary>
	public override void OnSubOrAddBetEvent(int betAmount, BetType type)
	{
		if (type == BetType.Crystal)
		{
			if (betAmount > 0)
				Singleton<GoldInapp>.Instance.UpdateCrystal(betAmount, CollectCrystal.PvPClan);
			else
				Singleton<GoldInapp>.Instance.UpdateCrystal(betAmount, SpendCrystal.PvPClan);

		}
		else
		{
			if (betAmount > 0)
				Singleton<GoldInapp>.Instance.UpdateGold(betAmount, CollectGold.PvPClan);
			else
				Singleton<GoldInapp>.Instance.UpdateGold(betAmount, SpendGold.PvPClan);
		}

	}

	public override void OnReceivedSyncLevelDataEvent(string jsonLevelData)
	{
		TSingleton<PvPLevelGenerator>.Instance.ParseLevelData(jsonLevelData);
	}

	public override void OnGameFlowEvent(PvPGameFlowEvent eventType)
	{
		PvPGameConfig config = TSingleton<PvPGameFlowHandler>.Instance.Config;
		string msg = string.Empty;

		BPDebug.LogMessage("OnGameFlowEvent: " + eventType,false);

		switch (eventType)
		{
		// Loads the clan loading scene, then sends the data prepared by InitLocalPlayerData to the
		// room as a GameDataChange event.
		case PvPGameFlowEvent.StartLoadingGameScene:
			{				
				Singleton<WaitScene>.Instance.LoadScene("LoadingClanEndLessMulti");
				TSingleton<PvPGameFlowHandler>.Instance.FireGameEvent(PvPSyncDataCode.GameDataChange, PvPGameManager.playerData);
			}
			break;
		case PvPGameFlowEvent.AllPlayerJoinedRoomDone:
			break;
		// All three failure cases run the same steps. They leave the room, show a localized
		// message with an empty confirm action, hide the chat waiting UI and set the user back to
		// Online.
		case PvPGameFlowEvent.WaitOptReplayTimeOut:
		{
			TSingleton<PvPGameFlowHandler>.Instance.LeaveRoom();
			msg = TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_wait_one_player_timeout);
			SingletonPopup<DialogConfirm>.Instance.Show(msg, null, () => {
			});
			Singleton<ClanPvPChat>.Instance.HideWaiting();
			Singleton<ClanPvPChat>.Instance.privateMessage.WaitingJoinRoom.SetActive(false);
			Singleton<ClanPvPChat>.Instance.SetUserStatus(ChatUserState.Online);
			break;
		}
		case PvPGameFlowEvent.ReplayTimeOut:
			break;
		case PvPGameFlowEvent.JoinRoomFailed:
		{
			TSingleton<PvPGameFlowHandler>.Instance.LeaveRoom();
			msg = TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_join_room_failed);
			SingletonPopup<DialogConfirm>.Instance.Show(msg, null, () => {
			});
			Singleton<ClanPvPChat>.Instance.HideWaiting();
			Singleton<ClanPvPChat>.Instance.privateMessage.WaitingJoinRoom.SetActive(false);
			Singleton<ClanPvPChat>.Instance.SetUserStatus(ChatUserState.Online);
			break;
		}
		case PvPGameFlowEvent.Disconnected:
		{
			TSingleton<PvPGameFlowHandler>.Instance.LeaveRoom();
			SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.popup_disconnected), null, () => {
			});
			Singleton<ClanPvPChat>.Instance.HideWaiting();
			Singleton<ClanPvPChat>.Instance.privateMessage.WaitingJoinRoom.SetActive(false);
			Singleton<ClanPvPChat>.Instance.SetUserStatus(ChatUserState.Online);
			break;
		}
		}
	}

	public override void OnSomePlayerDataChangeEvent(PvPPlayerData[] listPlayerDatas, DataIn dataPlace)
	{

	}

	/// <summary>
	/// Builds the local player's PvP profile from stored prefs and game state. The object is stored
	/// in PvPGameManager.playerData before the arena fields are set to -1, so those writes also
	/// show through that shared reference.
	/// </summary>
	public override PvPPlayerData InitLocalPlayerData()
	{
		PvPPlayerData pvpData = new PvPPlayerData();

		string id = string.Empty;
		// The id is filled through the ref argument.
		FiBPvPLeaderBoard.GetOrRandomUserId(ref id);

		pvpData.id = id;
		pvpData.isDefeat = false;
		pvpData.name = UnityEngine.PlayerPrefs.GetString("NameUser", "NoName");
		pvpData.pvpPoint = DecodeData.Get(GAMESTATE.PVP_POINT, 0);
		pvpData.cp = ItemManager.combatPower;
		pvpData.winPercent = Singleton<ItemManager>.Instance.GetWLPercent(maxPlayer);
		pvpData.countryCode = TSingleton<FlagManager>.Instance.GetMyContryCode();
		pvpData.wave = 0;
		pvpData.waveTime = 0;

		//load vip
		pvpData.vip = DecodeData.Get(GAMESTATE.VIP, 0);
		// A two-player room gives three lives; any other count, including an unset 0, gives one.
		pvpData.life = maxPlayer == 2 ? 3 : 1;

		// Keeps the highest ship from 4 to 10 whose stored flag is 1, defaulting to 3. For
		// example, flags set for 5 and 7 give 7, and the skill lookup then uses index 6.
		int maxSpaceship = 3;
		for (int i = 4; i <= 10; i++)
		{
			string key = UpgradeWP.GetSpaceShipPrefsNew(i);
			int value = DecodeData.Get(key, 0);
			if (value == 1)
				maxSpaceship = i;
		}

		pvpData.ownedShip = maxSpaceship;
		pvpData.shipSkill = RoomManager.GetSkillSpaceShip(maxSpaceship - 1);

		string namePlayer = UnityEngine.PlayerPrefs.GetString("NameUser", "NoName");
		ChatUserData chatData = ChatUserData.Create(namePlayer);
		pvpData.chatSenderID = chatData.SenderID;

		PvPGameManager.playerData = pvpData;

		pvpData.arenaWin = -1;
		pvpData.arenaRemainHeart = -1;
		return pvpData;
	}

	public void OnClickCreate(string nameRoom) {
		// The bet depends on turnPlayClanPvP: 0 or less uses 4 crystals, 1 uses 4 crystals, 2 uses
		// 2 crystals, and 3 or more uses 10000 gold.
		int bet = 10000;
		BetType betType = BetType.Gold;
		if (GAMESTATE.turnPlayClanPvP <= 0)
		{
			bet = 4;
			betType = BetType.Crystal;
		}
		else if (GAMESTATE.turnPlayClanPvP >= 3)
		{
			bet = 10000;
			betType = BetType.Gold;
		}
		else if (GAMESTATE.turnPlayClanPvP == 2)
		{
			bet = 2;
			betType = BetType.Crystal;
		}
		else
		{
			bet = 4;
			betType = BetType.Crystal;
		}

		// Two players, with the room name used as the join code; OnClickJoin builds an identical
		// config and filter.
		PvPGameConfig config = PvPGameConfig.CreateGameConfig(2, bet, betType, nameRoom, PVPType.PvP1vs1Clan, 3);

		config.roomFilters = new int[] { 1111111 };
		this.maxPlayer = config.maxPlayer;

		TSingleton<PvPGameFlowHandler>.Instance.SetPhotoEventCallback(PVPMode.PVPSingle);
		// Connects with a 3-second argument. On failure it shows a check-internet popup and stops;
		// on success it creates the room by code and then fires LoadRoomCompleted.
		TSingleton<PvPGameFlowHandler>.Instance.Connect((success) => {
			if (!success) {
				SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_check_internet));
				return;
			}
			// Create room here..
			TSingleton<PvPGameFlowHandler>.Instance.CreateRoomWithCode (config);
			TSingleton<PvPGameFlowHandler>.Instance.FireGameEvent (PvPSyncDataCode.LoadRoomCompleted, null);

		},3f);

	}

	/// <summary>
	/// Mirrors OnClickCreate with the same bet rules and config, but joins by code. After
	/// LoadRoomCompleted it sends the accept message in the private chat.
	/// </summary>
	public void OnClickJoin(string nameRoom) {
		int bet = 10000;
		BetType betType = BetType.Gold;
		if (GAMESTATE.turnPlayClanPvP <= 0)
		{
			bet = 4;
			betType = BetType.Crystal;
		}
		else if (GAMESTATE.turnPlayClanPvP >= 3)
		{
			bet = 10000;
			betType = BetType.Gold;
		}
		else if (GAMESTATE.turnPlayClanPvP == 2)
		{
			bet = 2;
			betType = BetType.Crystal;
		}
		else
		{
			bet = 4;
			betType = BetType.Crystal;
		}

		PvPGameConfig config = PvPGameConfig.CreateGameConfig(2, bet, betType, nameRoom, PVPType.PvP1vs1Clan, 3);

		config.roomFilters = new int[] { 1111111 };
		this.maxPlayer = config.maxPlayer;

		TSingleton<PvPGameFlowHandler>.Instance.SetPhotoEventCallback(PVPMode.PVPSingle);
		TSingleton<PvPGameFlowHandler>.Instance.Connect((success) => {
			if (!success) {
				SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_check_internet));
				return;
			}
			TSingleton<PvPGameFlowHandler>.Instance.JoinRoomWithCode (config);
			TSingleton<PvPGameFlowHandler>.Instance.FireGameEvent (PvPSyncDataCode.LoadRoomCompleted, null);
			Singleton<ClanPvPChat>.Instance.privateMessage.SenMessageAccept();

		},3f);

	}
}
