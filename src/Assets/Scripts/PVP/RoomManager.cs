/*
 * Runs the PvP waiting room and three small arena UI components. RoomManager overrides base
 * handlers for room events (game flow changes, player data changes, bet changes, level data sync,
 * start countdown ticks). It fills the player profile slots, works out the points at stake once
 * every slot is filled, and loads the next scene when loading starts or the room fails. It also
 * writes static state (winPointEnd, losePointEnd, isCanLeaveRoom, opponentId) that outlives the
 * instance, and CreatePlayerData builds the local player's record from saved prefs and ItemManager
 * statics. ArenaLeaderBoard, ArenaRewardItem and ArenaRewardManager fill arena ranking and reward
 * widgets from requested or computed data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using ABIPlugins;
using BraroTo;
using BraroTo.Data;
using Localization;

public class RoomManager : PvPRoomMonoBehaviour
{
	/// <summary>
	/// Minutes the private-room clock runs in Start before OnCountDownTimeOut leaves the room;
	/// passed as the minutes argument of StartCountdown.
	/// </summary>
	public static int WAIT_JOIN_WITH_CODE_MINUTES = 5;

	/// <summary>
	/// Win and lose points for the current match, set by the UpdateWinLosePoint overloads; static,
	/// so the values stay readable after this component is destroyed.
	/// </summary>
	public static int winPointEnd;

	public static int losePointEnd;

	/// <summary>
	/// True while the leave buttons are shown; HideLeaveButton clears it once the room is full and
	/// this is not a replay.
	/// </summary>
	public static bool isCanLeaveRoom;

	/// <summary>
	/// Length of this array becomes maxPlayer in Awake, so assigning 2 or 4 profiles selects the
	/// one-versus-one or four-player branches throughout the class.
	/// </summary>
	public PvPPlayerProfile[] playerProfiles;
	public GameObject waitingOptText;
	public GameObject waitingFriendText;
	public GameObject roomCodeUIGroup;
	public GameObject noRoomCodeUIGroup;
    public GameObject btnLeaveWithCode;

	public Text roomCode;
	public Text winPoint;
	public Text losePoint;
	public Text champions;
	public Image imgLeagueIcon1;
	public Image imgLeagueIcon2;
	public Sprite[] sprLeague;
	
	public Button Invite;
	public Text countDownText;

    public Text countDownStartGameText;

	/// <summary>
	/// Captured in Awake from betIcon's world position when a bet icon is assigned; stays zero
	/// otherwise.
	/// </summary>
	protected Vector3 initBetPos = Vector3.zero;
	protected PVPPointCalculator mPVPPointCalculator;
	protected int maxPlayer;

	public Text betAmount;
	public ImageChange betIcon;

	public GameObject leaveButton;
    public GameObject leaveButton2;
    public GameObject betAmoutObj;

	/// <summary>
	/// Id of the last-listed player in a full two-player room; added to the point calculator's
	/// opponents when a public game starts loading.
	/// </summary>
	public static string opponentId;

	/// <summary>
	/// Set per room prefab; chooses team-average CP for level data, the team loading scene, 2v2
	/// point rules, and is passed to CreatePlayerData.
	/// </summary>
	public bool isPvPTeam;
	/// <summary>
	/// Sets maxPlayer from the profile slot count before Start or any room callback reads it.
	/// </summary>
	void Awake () {
		mPVPPointCalculator = new PVPPointCalculator();
		maxPlayer = playerProfiles.Length;

		if (betIcon != null) {
			initBetPos = betIcon.transform.position;
		}


	}

	/// <summary>
	/// Hides the start countdown, shows leave buttons and fires LoadRoomCompleted; a room with a
	/// password also shows the code, wires Invite and starts the wait clock.
	/// </summary>
	void Start () {
        if (countDownStartGameText != null)
        {
            countDownStartGameText.gameObject.SetActive(false);
        }

		CrossAdsManager.Instance.HideFloatAds();

        ShowLeaveButton();

		TSingleton<PvPGameFlowHandler>.Instance.FireGameEvent(PvPSyncDataCode.LoadRoomCompleted);
		
		if (noRoomCodeUIGroup != null && roomCodeUIGroup != null) {
			// An empty password marks a public matchmaking room, so the code panel and clock are
			// skipped.
			if (string.IsNullOrEmpty(TSingleton<PvPGameFlowHandler>.Instance.Config.password)) {
				noRoomCodeUIGroup.SetActive(true);
				roomCodeUIGroup.SetActive(false);
			} else {
				roomCodeUIGroup.SetActive(true);
				noRoomCodeUIGroup.SetActive(false);

				roomCode.text = TSingleton<PvPGameFlowHandler>.Instance.Config.password;

				if (Invite != null) {
					Invite.onClick.AddListener (()=>InviteFr());
				}

				CountDownClock countDownTime = CountDownClock.CreateClockInstance (false);
				countDownTime.StartCountdown (0, WAIT_JOIN_WITH_CODE_MINUTES, 0, new TimeTickEvent (OnCountdownTick), new TimeOutEvent (OnCountDownTimeOut));
			}
		} 

		// CPRange is cast to int and used by UpdateChampions as a 1-based index into the league
		// arrays.
		UpdateChampions ((int)CalcCPRange());
	}

	/// <summary>
	/// Formats the clock's time string into the localized waiting message.
	/// </summary>
	public void OnCountdownTick(string time){
		countDownText.text = LocalizationManager.Instance.GetLocalizedValue (LocalizationKey.pvp_time_wait,time);
	}

	private void InviteFr(){
		Share.Instance.ShareScreenshotWithText ("Room Code: "+roomCode.text);
	}

	/// <summary>
	/// Passes the scene load as LeaveRoom's callback instead of loading right after the call.
	/// </summary>
	public void OnCountDownTimeOut () {
		TSingleton<PvPGameFlowHandler>.Instance.LeaveRoom(delegate() {
			WaitScene.Instance.LoadScene("EndLessChose");
		});
	}

	/// <summary>
	/// Picks a CP range from the player's own total CP, or from the team's average CP in team
	/// games, has the level generator build a level for it, and returns the generator's JSON;
	/// OnReceivedSyncLevelDataEvent parses that same format.
	/// </summary>
	public override string CreateLevelData ()
	{
		BPDebug.LogMessage("CreateLevelData...");

		string retVal = string.Empty;

		CPRange cpRange = CalcCPRange ();
		if (isPvPTeam) {
			cpRange = CalcCPRange (TSingleton<PvPGameFlowHandler>.Instance.PVPController.AverageCP ());
		}

		TSingleton<PvPLevelGenerator>.Instance.CreateLevelData (cpRange);
		retVal = TSingleton<PvPLevelGenerator>.Instance.ToJsonString ();
		
		return retVal;
	}
	
	/// <summary>
	/// The sign picks collect or spend, and the signed amount is passed unchanged: -100 crystals
	/// goes to UpdateCrystal with SpendCrystal.PvP. Zero falls into the spend branch.
	/// </summary>
	public override void OnSubOrAddBetEvent (int betAmount, BetType type)
	{
		BPDebug.LogMessage ("OnSubOrAddBetEvent: betAmount =" + betAmount + "BetType = " + type.ToString ());
        if (type == BetType.Crystal) {
            if (betAmount > 0) {
                GoldInapp.Instance.UpdateCrystal (betAmount, CollectCrystal.PvP);
            } else {
                GoldInapp.Instance.UpdateCrystal (betAmount, SpendCrystal.PvP);
            }
        } else {
			if (betAmount > 0) {
				GoldInapp.Instance.UpdateGold (betAmount, CollectGold.PvP);
			} else {
				GoldInapp.Instance.UpdateGold (betAmount, SpendGold.PvP);
			}
		}
	}
	
	public override void OnReceivedSyncLevelDataEvent (string jsonLevelData)
	{
		BPDebug.LogMessage("OnReceivedSyncLevelDataEvent...");
		TSingleton<PvPLevelGenerator>.Instance.ParseLevelData (jsonLevelData);
	}

	/// <summary>
	/// Reacts to room flow events; the three failure cases share one sequence: reset PvP mode,
	/// leave the room, show a dialog, and load EndLessChose when it is confirmed.
	/// </summary>
	public override void OnGameFlowEvent (PvPGameFlowEvent eventType)
	{
		PvPGameConfig Config = TSingleton<PvPGameFlowHandler>.Instance.Config;
		string msg = string.Empty;
		BPDebug.LogMessage("OnGameFlowEvent: "+eventType.ToString());
		switch (eventType) {
			case PvPGameFlowEvent.StartLoadingGameScene:
				// Only public two-player games record the opponent, so private matches with
				// friends do not feed the opponent list.
				bool isPrivateGame = !string.IsNullOrEmpty(Config.password);
				if (!isPrivateGame && maxPlayer == 2) {
					mPVPPointCalculator.AddOpponents(opponentId);
				}

			// Two players load LoadingEndLessMulti; four load the team or free-for-all scene; any
			// other count loads no scene but still resets and broadcasts the ship fields below.
			if (maxPlayer == 2) {
				if (ItemManager.fromChat) {
					AnalysticManager.Instance.JoinPvPFromChat (Config.bet);
				}
				WaitScene.Instance.LoadScene("LoadingEndLessMulti");
			}

			 if (maxPlayer == 4) {
					if (isPvPTeam) {
						WaitScene.Instance.LoadScene ("Loading4PlayerTeamGame");
					} else {
						WaitScene.Instance.LoadScene ("Loading4PlayerGame");
					}
				}
				// Zeroes ship and skill on the shared player record, then broadcasts that record
				// through RoomDataChange.
				PvPGameManager.playerData.ownedShip = 0;
			PvPGameManager.playerData.shipSkill = 0;
			
			TSingleton<PvPGameFlowHandler>.Instance.FireGameEvent(PvPSyncDataCode.RoomDataChange, PvPGameManager.playerData);
			break;
			
			case PvPGameFlowEvent.AllPlayerJoinedRoomDone:
				if (waitingOptText != null) {
					waitingOptText.SetActive (false);
				}

				if (waitingFriendText != null) {
					waitingFriendText.SetActive (false);
				}
			break;
			
			case PvPGameFlowEvent.WaitOptReplayTimeOut:
				PvPGameManager.CheckResetPVPMode();
				TSingleton<PvPGameFlowHandler>.Instance.LeaveRoom();
				msg = LocalizationManager.Instance.GetLocalizedValue (LocalizationKey.msg_wait_one_player_timeout);
				DialogConfirm.Instance.Show(msg, null, delegate() {
					WaitScene.Instance.LoadScene("EndLessChose");
				});
			break;
			
			case PvPGameFlowEvent.JoinRoomFailed:
				PvPGameManager.CheckResetPVPMode();
				TSingleton<PvPGameFlowHandler>.Instance.LeaveRoom();
				msg = LocalizationManager.Instance.GetLocalizedValue (LocalizationKey.msg_join_room_failed);
				DialogConfirm.Instance.Show(msg, null, delegate() {
					WaitScene.Instance.LoadScene("EndLessChose");
				});
			break;
			
			case PvPGameFlowEvent.Disconnected:
				PvPGameManager.CheckResetPVPMode();
				TSingleton<PvPGameFlowHandler>.Instance.LeaveRoom();
				DialogConfirm.Instance.Show(LocalizationManager.Instance.GetLocalizedValue (LocalizationKey.popup_disconnected), null, delegate() {
					WaitScene.Instance.LoadScene("EndLessChose");
				});
			break;
			
		}
	}

	/// <summary>
	/// Logs and forwards to the virtual UpdatePlayerListUI, which subclasses can override.
	/// </summary>
	public override void OnSomePlayerDataChangeEvent (PvPPlayerData[] listPlayerDatas, DataIn dataPlace){
		BPDebug.LogMessage("OnRoomDataChangeEvent: " + dataPlace);
		UpdatePlayerListUI (listPlayerDatas, dataPlace);
	}
	
	/// <summary>
	/// Slot i gets data when entry i exists and is not null; otherwise it plays a waiting animation
	/// (flag in arena mode, avatar elsewhere) and is cleared. Filled slots are counted.
	/// </summary>
	public virtual void UpdatePlayerListUI (PvPPlayerData[] listPlayerDatas, DataIn dataPlace)
	{
		int playerJoinedCount = 0;
		for(int i = 0; i < playerProfiles.Length; i++) {
			if (i < listPlayerDatas.Length && listPlayerDatas[i] != null) {
                Debug.LogError("AAAAAAAAAAAAAA");
				playerJoinedCount++;
				playerProfiles[i].SetData(listPlayerDatas[i]);
			} else {
				if (ItemManager.pvpMode == PvPMode.PVPArena) {
					playerProfiles[i].StartAnimateFlag();
				} else {
					playerProfiles[i].StartAnimateAvatar();
				}
                Debug.LogError("BBBBBBBBBBBB");
				playerProfiles[i].ClearData();
			}
		}
		
		// Points are computed only when every slot is filled. For example, four profiles with
		// three non-null entries give a count of 3, so the else branch clears the texts and allows
		// leaving again.
		if (playerJoinedCount == playerProfiles.Length && playerProfiles.Length == maxPlayer) {
			if (maxPlayer == 2) {
				// In two-player rooms the opponent is taken as the last entry of the list.
				UpdateWinLosePoint(listPlayerDatas[listPlayerDatas.Length-1].pvpPoint, listPlayerDatas[listPlayerDatas.Length-1].id);
				if (!ItemManager.isReplayPvP)
					HideLeaveButton ();
			}
			
			if (maxPlayer == 4) {
				// Team games treat entries 0 and 1 as the own team and entries 3 and 2 as
				// opponents (optPoint[0] from entry 3). Free-for-all treats every entry after 0 as
				// an opponent, so four entries give three opponent points, and ourPoints stays {0,
				// 0}.
				int[] optPoint;
				int[] ourPoints = new int[2];
				string[] optIds;
				if (isPvPTeam) {
					optPoint = new int[2];
					optIds = new string[2];
					for (int i = 0; i < 2; i++) {
						optPoint [i] = listPlayerDatas [3 - i].pvpPoint;
						optIds [i] = listPlayerDatas [3 - i].id;
						ourPoints [i] = listPlayerDatas [i].pvpPoint;
					}
				} else {
					optPoint = new int[listPlayerDatas.Length - 1];
					optIds = new string[listPlayerDatas.Length - 1];
					for (int i = 0; i < optPoint.Length; i++) {
						optPoint [i] = listPlayerDatas [i + 1].pvpPoint;
						optIds [i] = listPlayerDatas [i + 1].id;
					}
				}
				UpdateWinLosePoint (ourPoints,optIds, optPoint, isPvPTeam);

				// Bet info is shown only in four-player rooms.
				UpdateBetInfo();

				if (!ItemManager.isReplayPvP)
					HideLeaveButton ();
			}else {
				if (betAmoutObj != null)
					betAmoutObj.SetActive(false);
			}
		} else {
			if (winPoint != null) {
				winPoint.text = string.Empty;
			}
			
			if (losePoint != null) {
				losePoint.text = string.Empty;
			}
			
			if (betAmount != null) {
				betAmount.text = string.Empty;
			}
			ShowLeaveButton ();
		}
	}

	//only leave when game finish
	protected void HideLeaveButton(){
		// Static flag read outside this class to decide whether leaving is allowed.
		isCanLeaveRoom = false;
		if (leaveButton != null) {
			leaveButton.SetActive (false);
		}

        if (leaveButton2 != null)
        {
            leaveButton2.SetActive(false);
        }
	}

	/// <summary>
	/// Reverses HideLeaveButton; called from Start and whenever the room is not full.
	/// </summary>
	protected void ShowLeaveButton(){
		isCanLeaveRoom = true;
		if (leaveButton != null) {
			leaveButton.SetActive (true);
		}
        if (leaveButton2 != null)
        {
            leaveButton2.SetActive(true);
        }
	}

	/// <summary>
	/// Builds the local player's data with this room's player count and team flag.
	/// </summary>
	public override PvPPlayerData InitLocalPlayerData ()
	{
        Debug.LogError("InitLocalPlayerData in room");
		return CreatePlayerData (maxPlayer, isPvPTeam);
	}

	/// <summary>
	/// Copies the unlocked ship list from BonusController into a plain array for the player record.
	/// </summary>
	public static int[] GetUnlockedShips() {
		List<int> unlockedShips = BonusController.GetUnlockedShips ();
		int[] ships = new int[unlockedShips.Count];

		for (int i = 0; i < unlockedShips.Count; i++) {
			ships [i] = unlockedShips [i];
		}

		return ships;
	}

	/// <summary>
	/// Returns ten skin indices where entry k-1 holds ItemManager.indexSkinSpaceship k; the loop
	/// runs 1..10 and writes to i-1.
	/// </summary>
	public static int[] GetUnlockedSkins() {
		int[] ships = new int[10];
		for (int i = 1; i <= ships.Length; i++) {
			int skinIndex = 0;
			switch (i) {
			case 1:
				{
					skinIndex = ItemManager.indexSkinSpaceship1;
					break;
				}
			case 2:
				{
					skinIndex = ItemManager.indexSkinSpaceship2;
					break;
				}
			case 3:
				{
					skinIndex = ItemManager.indexSkinSpaceship3;
					break;
				}
			case 4:
				{
					skinIndex = ItemManager.indexSkinSpaceship4;
					break;
				}
			case 5:
				{
					skinIndex = ItemManager.indexSkinSpaceship5;
					break;
				}
			case 6:
				{
					skinIndex = ItemManager.indexSkinSpaceship6;
					break;
				}
			case 7:
				{
					skinIndex = ItemManager.indexSkinSpaceship7;
					break;
				}
			case 8:
				{
					skinIndex = ItemManager.indexSkinSpaceship8;
					break;
				}
			case 9:
				{
					skinIndex = ItemManager.indexSkinSpaceship9;
					break;
				}
			case 10:
				{
					skinIndex = ItemManager.indexSkinSpaceship10;
					break;
				}
			}
			ships [i-1] = skinIndex;
		}

		return ships;
	}
	
	/// <summary>
	/// Fills a new record from saved prefs, ItemManager statics and the country flag, stores it in
	/// PvPGameManager.playerData, and returns it.
	/// </summary>
	public static PvPPlayerData CreatePlayerData (int maxPlayer, bool isPvPTeam)
	{
		PvPPlayerData playerData = new PvPPlayerData();
		string id = string.Empty;
		// The id is written back through the ref argument.
		FiBPvPLeaderBoard.GetOrRandomUserId(ref id);
		playerData.id = id;
		playerData.name = PlayerPrefs.GetString ("NameUser", "NoName");
		playerData.cp = ItemManager.combatPower;
		playerData.pvpPoint = DecodeData.Get (GAMESTATE.PVP_POINT, 0);
		playerData.isDefeat = false;
		playerData.winPercent = ItemManager.Instance.GetWLPercent(maxPlayer);
		playerData.countryCode = FlagManager.Instance.GetMyContryCode ();
		playerData.wave = 0;
		playerData.waveTime = 0;
		playerData.vip = DecodeData.Get (GAMESTATE.VIP, 0);
		// Two-player rooms give 3 lives; every other count gives 1.
		playerData.life = maxPlayer == 2 ? 3 : 1;

		// Ends as the highest ship number from 4 to 10 whose pref reads 1, or 3 when none does;
		// with ships 5 and 7 flagged it ends at 7.
		int OwnedShip = 3;
		for (int i = 4; i <= 10; i++) {
			if (DecodeData.Get (UpgradeWP.GetSpaceShipPrefsNew (i), 0) == 1) {
				OwnedShip = i;
			}
		}

		// In random-ship mode the 0-based random ship is shifted to a 1-based number, and the
		// unlocked ship and skin lists are sent with it.
		if (ItemManager.IsPVPRandomShip()) {
			playerData.ownedShip = ItemManager.pvpRandomShip + 1;
			playerData.unlockedShips = GetUnlockedShips ();
			playerData.unlockedSkins = GetUnlockedSkins ();
		} else {
			playerData.ownedShip = OwnedShip;
		}
		// The skill always follows OwnedShip, including in random-ship mode, converted to the
		// 0-based index GetSkillSpaceShip expects.
		playerData.shipSkill = GetSkillSpaceShip (OwnedShip-1);



        string name = PlayerPrefs.GetString("NameUser", "NoName");
        ChatUserData playerInfo = ChatUserData.Create(name);
        playerData.chatSenderID = playerInfo.SenderID;
		
		PvPGameManager.playerData = playerData;

		// Arena fields are -1 outside arena mode.
		if (ItemManager.pvpMode == PvPMode.PVPArena) {
			PVPArenaControler arenaControler = new PVPArenaControler ();
			playerData.arenaWin = arenaControler.GetTotalWin ();
			playerData.arenaRemainHeart = arenaControler.GetRemainHeart ();
		} else {
			playerData.arenaWin = -1;
			playerData.arenaRemainHeart = -1;
		}
		
		return playerData;
	}

	/// <summary>
	/// Maps a 0-based ship index to that ship's skin index; indices outside 0..9 return 0.
	/// </summary>
	public static int  GetSkillSpaceShip(int typeBullIndex)
	{
		int idSkinSpaceship = 0;
		switch (typeBullIndex) {
		case 0:
			{
				idSkinSpaceship = ItemManager.indexSkinSpaceship1;
				break;
			}
		case 1:
			{
				idSkinSpaceship = ItemManager.indexSkinSpaceship2;
				break;
			}
		case 2:
			{
				idSkinSpaceship = ItemManager.indexSkinSpaceship3;
				break;
			}
		case 3:
			{
				idSkinSpaceship = ItemManager.indexSkinSpaceship4;
				break;
			}
		case 4:
			{
				idSkinSpaceship = ItemManager.indexSkinSpaceship5;
				break;
			}
		case 5:
			{
				idSkinSpaceship = ItemManager.indexSkinSpaceship6;
				break;
			}
		case 6:
			{
				idSkinSpaceship = ItemManager.indexSkinSpaceship7;
				break;
			}
		case 7:
			{
				idSkinSpaceship = ItemManager.indexSkinSpaceship8;
				break;
			}
		case 8:
			{
				idSkinSpaceship = ItemManager.indexSkinSpaceship9;
				break;
			}
                case 9:
                    {
                        idSkinSpaceship = ItemManager.indexSkinSpaceship10;
                        break;
                    }
		}
		return idSkinSpaceship;
	}

	/// <summary>
	/// Stores the opponent id, then asks the calculator for win and lose points from the private
	/// flag, own CP range, saved PvP points and the opponent's points, and writes both into the
	/// static fields and the texts.
	/// </summary>
	protected void UpdateWinLosePoint(int optPoint, string opponentId)
	{
		RoomManager.opponentId = opponentId;
		bool isPrivateGame = !string.IsNullOrEmpty(TSingleton<PvPGameFlowHandler>.Instance.Config.password);
		
		CPRange cpRange = CalcCPRange ();
		
		int ourPoint = DecodeData.Get(GAMESTATE.PVP_POINT, 0);
		
		winPointEnd = mPVPPointCalculator.GetPVP2WinPoint(isPrivateGame, cpRange, ourPoint, opponentId, optPoint);
		losePointEnd = mPVPPointCalculator.GetPVP2LosePoint(isPrivateGame, cpRange, ourPoint, opponentId, optPoint);
		// The localized templates take the point value as their first format argument.
		winPoint.text = string.Format (LocalizationManager.Instance.GetLocalizedValue ("title_win"), winPointEnd);
		losePoint.text = string.Format(LocalizationManager.Instance.GetLocalizedValue ("title_lose"), losePointEnd);

		if (waitingOptText != null) {
			waitingOptText.SetActive (false);
		}
		
		if (waitingFriendText != null) {
			waitingFriendText.SetActive (false);
		}
	}

	/// <summary>
	/// Team games pass both sides' points and the opponent ids; free-for-all passes only the
	/// opponents' points with the CP range.
	/// </summary>
	protected void UpdateWinLosePoint (int[] ourPoints, string[] opponentId, int[] optPoint, bool isPvPTeam)
	{
		CPRange cpRange = CalcCPRange ();
		
		if (isPvPTeam) {
			winPointEnd = mPVPPointCalculator.GetPVP2Vs2WinPoint (cpRange, ourPoints, opponentId, optPoint);
			losePointEnd = mPVPPointCalculator.GetPVP2Vs2LosePoint (cpRange, ourPoints, opponentId, optPoint);
		} else {
			winPointEnd = mPVPPointCalculator.GetPVP4WinPoint (cpRange, optPoint);
			losePointEnd = mPVPPointCalculator.GetPVP4LosePoint (cpRange, optPoint);
		}
		
		winPoint.text = string.Format (LocalizationManager.Instance.GetLocalizedValue ("title_win"), winPointEnd);
		losePoint.text = string.Format (LocalizationManager.Instance.GetLocalizedValue ("title_lose"), losePointEnd);
	}

	/// <summary>
	/// Shows the room's bet amount; icon image 0 stands for crystal bets and 1 for any other type.
	/// </summary>
	protected void UpdateBetInfo ()
	{
		if (betAmoutObj != null)
			betAmoutObj.SetActive(true);
		
		if (betAmount != null && betIcon != null) {
			PvPGameConfig Config = TSingleton<PvPGameFlowHandler>.Instance.Config;
			betAmount.text = Config.bet.ToString();
			betIcon.ChangeImageUI(Config.betType == BetType.Crystal? 0: 1);
		}
	}

	/// <summary>
	/// cpRange is 1-based: range 1 reads index 0 of the league names and sprites, so sprLeague
	/// needs an entry for each range in use.
	/// </summary>
	protected void UpdateChampions(int cpRange){
		string[] name = LeagueName ();
		if (champions != null) {
			champions.text = name [cpRange - 1];
		}

		if (imgLeagueIcon1 != null) {
			imgLeagueIcon1.sprite = sprLeague [cpRange - 1];
		}

		if (imgLeagueIcon2 != null) {
			imgLeagueIcon2.sprite = sprLeague [cpRange - 1];
		}
	}

	/// <summary>
	/// Full-skill PvP always returns Range_6; otherwise the CP thresholds come from the remote
	/// config, and null is passed when that config is absent.
	/// </summary>
	public static CPRange CalcCPRange(int cp){
		if (ItemManager.isPvpFullSkill) {
			return CPRange.Range_6;
		}
		CombatPowerManager cp_manager = new CombatPowerManager ();
		float[] cp_range = null;
		if (CrossAdsManager.Instance.Config != null){			
			cp_range = CrossAdsManager.Instance.Config.combatPowerPvPRanges;			
		}
		return (CPRange)cp_manager.GetPvPRangeByCombat (cp, cp_range);
	}

	/// <summary>
	/// Uses the player's total CP from CombatPowerManager.
	/// </summary>
	public static CPRange CalcCPRange(){
		CombatPowerManager cp_manager = new CombatPowerManager ();									
		return CalcCPRange(cp_manager.CalculateTotalCP());
	}

	/// <summary>
	/// Returns CombatPowerManager's CP split for the given range, using the configured thresholds
	/// or null when there is no config.
	/// </summary>
	public static int[] CalcDevideCPRange(bool isTwoPlayer, int range){
		CombatPowerManager cp_manager = new CombatPowerManager ();
		int[] devideCP = new int[0];		
		CrossAdsConfig cfg = CrossAdsManager.Instance.Config;		
		devideCP = cp_manager.GetDevideCPRange (cfg != null ? cfg.combatPowerPvPRanges : null, range);
		return devideCP;
	}

	/// <summary>
	/// Parses the room password as an int, so a non-numeric password throws FormatException before
	/// the share or the Facebook app invite runs.
	/// </summary>
	public void OnClickInvite(){
		SingletonGame<FBManager>.Instance.shareMessage (int.Parse (TSingleton<PvPGameFlowHandler>.Instance.Config.password), TSingleton<PvPGameFlowHandler>.Instance.Config.bet);
        FB.Mobile.AppInvite(new Uri("https://fb.me/" + FB.AppId));
	}

    /// <summary>
    /// Shows the check-internet dialog and returns false when the device reports no reachability.
    /// </summary>
    public static bool CheckConnection()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            DialogConfirm.Instance.Show(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_check_internet));
            return false;
        }
        return true;
    }
    /// <summary>
    /// -1 means no countdown is running: the text is hidden and emptied and the leave buttons are
    /// shown. Any other value, such as 3, shows "3" and hides the leave buttons.
    /// </summary>
    public override void OnDelayCountdownTick(int remainSeconds)
    {
        if (countDownStartGameText != null)
        {
            countDownStartGameText.gameObject.SetActive(remainSeconds!=-1);
            leaveButton.SetActive(remainSeconds == -1);
            if (btnLeaveWithCode != null)
            {
                btnLeaveWithCode.SetActive(remainSeconds == -1);
            }

            countDownStartGameText.text = remainSeconds == -1 ? string.Empty : remainSeconds.ToString();
        }
    }

	/// <summary>
	/// Returns five league names followed by the super league, in the order UpdateChampions indexes
	/// them.
	/// </summary>
	public static string[] LeagueName(){
		LocalizationManager localization = LocalizationManager.Instance;
		string league1 = localization.GetLocalizedValue ("title_league_1");
		string league2 = localization.GetLocalizedValue ("title_league_2");
		string league3 = localization.GetLocalizedValue ("title_league_3");
		string league4 = localization.GetLocalizedValue ("title_league_4");
		string league5 = localization.GetLocalizedValue ("title_league_5");
		string superLeague = localization.GetLocalizedValue ("txt_super_league");
		return new string[] { league1, league2, league3, league4, league5, superLeague };
	}
}

/// <summary>
/// Collects a BaseRankItem from each child of Content, then requests top arena records for this
/// user with OnRecaivedData as the callback.
/// </summary>
public class ArenaLeaderBoard: MonoBehaviour 
{
	public Transform Content;
	ReadTopPvPArenaBehaviour mReadTopPvPArenaBehaviour;
	ArrayList listRankItem = new ArrayList();

	void Awake(){
		mReadTopPvPArenaBehaviour = this.GetComponent<ReadTopPvPArenaBehaviour>();
		for (int i = 0; i < Content.childCount; i++) {
			listRankItem.Add(Content.GetChild (i).GetComponent<BaseRankItem>());
		}
		mReadTopPvPArenaBehaviour.Request (GAMESTATE.user_id, OnRecaivedData);
	}

	/// <summary>
	/// Hides every row, then shows the first records up to the row count with rank i+1. Null data
	/// leaves all rows hidden, and an empty country code shows the "unknown" flag.
	/// </summary>
	void OnRecaivedData (System.Collections.Generic.List<BraroTo.Data.PvPArenaRecord> data, string rank){
		for (int i = 0; i < listRankItem.Count; i++) {
			BaseRankItem item = (BaseRankItem)listRankItem[i];
			item.gameObject.SetActive (false);
		}
		
		if (data != null) {
			for (int i = 0; i < data.Count; i++) {
				if (i < listRankItem.Count) {
					// The cast requires each row to be an ArenaTopPlayerItem.
					ArenaTopPlayerItem item = (ArenaTopPlayerItem)listRankItem [i];
					item.gameObject.SetActive (true);
					item.SetData (data [i], null, i + 1);
					item.ChangeFlagCountry (string.IsNullOrEmpty (data [i].countryCode) ? "unknown" : data [i].countryCode);
				}
			}
		}
	}

	/// <summary>
	/// Plays the click sound and shares a screenshot with a fixed message.
	/// </summary>
	public void OnClickShare() {
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
		Singleton<Share>.Instance.ShareScreenshotWithText (" Hey, This is my Arena ranking in Alien Shooter \nhttp://game-news.example/arena-ranking.html");
	}
}

public class ArenaRewardItem : MonoBehaviour
{
	public Text index;
	public Text reward;

	public ImageChange iconGold;
	public Button claimButton;

	public HorizontalLayoutGroup rewardLayouGroup;

	public ImageChange backgroundChange;
	public Image background;

	public GameObject[] remainHearts;

	/// <summary>
	/// Shows the win count, formatted reward and currency icon, picks a background from the index,
	/// shows hearts for it, blinks when claimable, and re-enables the layout group after 0.1
	/// seconds.
	/// </summary>
	public void SetData(int index, int win, int reward, BonusType type, bool canClaim){
		this.index.text = LocalizationManager.Instance.GetLocalizedValue ("txt_win_x",win);
		this.reward.text = reward.ToString ("n0");
		this.iconGold.ChangeImageUI(type == BonusType.Gold ? 0 : 1);
		this.claimButton.interactable = canClaim;

		int bgIndex = GetBackgroundIndex (index);
		backgroundChange.ChangeImageUI (bgIndex);

		// With background 0 the hearts are left as they are; otherwise only the first bgIndex
		// hearts are shown.
		if (bgIndex > 0) {
			for (int i = 0; i < remainHearts.Length; i++) {
				if (i < bgIndex) {
					remainHearts [i].SetActive (true);
				} else {
					remainHearts [i].SetActive (false);
				}
			}
		}

		if (canClaim) {
			Blinking ();
		}

		claimButton.onClick.AddListener (delegate {
			OnClaimClick ();
		});

		Invoke ("ResetLayout", 0.1f);
	}

	/// <summary>
	/// Indices below 12 give 0, 12 gives 1, 13 gives 2, and anything above gives 3.
	/// </summary>
	int GetBackgroundIndex(int index){
		if (index < 12) 
			return 0;
		if (index == 12) 
			return 1;
		if (index == 13)
			return 2;
		return 3;
	}

	/// <summary>
	/// Fades the background alpha to 0 and back to 1 over 0.3 seconds each, then calls itself, so
	/// the loop repeats every 0.6 seconds with no stop condition.
	/// </summary>
	void Blinking(){
		background.DOColor (new Color (1, 1, 1, 0), 0.3f).OnComplete (() => {
			background.DOColor (new Color (1, 1, 1, 1), 0.3f).OnComplete (() => {
				Blinking ();
			});
		});
	}

	void ResetLayout(){
		rewardLayouGroup.enabled = true;
	}

	/// <summary>
	/// Disables the button after a click so the same reward row is not clicked again.
	/// </summary>
	void OnClaimClick(){
		claimButton.interactable = false;
	}
}

public class ArenaRewardManager : MonoBehaviour
{
	public Text goldReward;
	public Text crystalsReward;

	PVPArenaControler mPVPArenaControler;

	public bool showRewardOnStart = true;
	/// <summary>
	/// Creates the arena controller and shows the reward at once unless showRewardOnStart is
	/// cleared.
	/// </summary>
	void Start(){
		mPVPArenaControler = new PVPArenaControler ();

		if (showRewardOnStart)
			ShowReward ();
	}

	/// <summary>
	/// Shows the crystal or gold panel for the current reward, hides the other, and prints "X" plus
	/// the quantity; a quality of 50 shows "X50".
	/// </summary>
	void ShowReward(){
		ArenaReward reward = mPVPArenaControler.GetCurrentReward ();
		if (reward.bonusType == BonusType.Crystal) {
			goldReward.transform.parent.gameObject.SetActive (false);
			crystalsReward.transform.parent.gameObject.SetActive (true);
			crystalsReward.text = "X"+reward.quality;
		} else {
			goldReward.transform.parent.gameObject.SetActive (true);
			crystalsReward.transform.parent.gameObject.SetActive (false);
			goldReward.text = "X"+reward.quality;
		}
	}
}
