/*
 * Shows the end-of-match result panel for PvP. On Start it updates the win streak, daily-quest
 * counters and achievements, and plays victory or defeat music. It then fills the wave,
 * match-time, prize and point labels from the PvP flow config. The isWin and isPvPTeam flags set
 * on the component decide which counters change and where the wave number comes from. OnEnable and
 * OnDisable pair up around a floating cross-ad and the dark backdrop. ShowRejoindCount and
 * ReplayTimeOut are public and update the replay area after the panel is up.
 */
using System.Collections;
using System.Collections.Generic;
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class MultiDialogWinLose : MonoBehaviour
{
	public Text replay;

	public Text replayMsg;

	public Button replayBtn;

	public GameObject testBug;

	public HorizontalLayoutGroup layoutAward;

	public GameObject normalGroup;

	public Text totalPoint;

	public Text wave;

	public Text gold;

	public Text award;

	public Text bonusPoint;

	public ImageChange awardIcon;

	public bool isWin;

	public bool isPvPTeam;

	private void Start()
	{
		// The config is read once here and supplies maxPlayer, betType and bet for the rest of
		// Start.
		PvPGameConfig config = TSingleton<PvPGameFlowHandler>.Instance.Config;
		if (this.isWin)
		{
			Singleton<SoundManager>.Instance.PlayMusic(GAMESTATE.MUSIC_VICTORY2, false);
			DailyQuestManager.countPVPWin++;
			// In two-player matches the streak only grows when the play count against this
			// opponent is at most 1, so further wins against the same opponent leave it unchanged;
			// other player counts always add to it.
			if (config.maxPlayer == 2)
			{
				if (new PVPPointCalculator().GetPlayCountThisOpponent(RoomManager.opponentId) <= 1)
				{
					AchivermentManager.timeWinPVPConsecutive++;
				}
			}
			else
			{
				AchivermentManager.timeWinPVPConsecutive++;
			}
			Singleton<AchivermentManager>.Instance.UpdateData();
			// The quest update fires only when the static win counter equals exactly 2, so it
			// triggers once per run of wins until a loss resets the counter to zero.
			if (DailyQuestManager.countPVPWin == 2)
			{
				DailyQuestManager.UpdateData(2, TypeDailyQuest.PVP, 23);
			}
			if (config.betType == BetType.Crystal)
			{
				UIRewardAll.instance.ShowOnlyAnim(TypeRewardAll.CRYSTAL);
			}
			else
			{
				UIRewardAll.instance.ShowOnlyAnim(TypeRewardAll.GOLD);
			}
		}
		else
		{
			// A loss clears both the daily win counter and the consecutive-win streak before
			// achievements are saved again.
			DailyQuestManager.countPVPWin = 0;
			AchivermentManager.timeWinPVPConsecutive = 0;
			Singleton<AchivermentManager>.Instance.UpdateData();
			Singleton<SoundManager>.Instance.PlayMusic(GAMESTATE.MUSIC_DEFEAT, false);
		}
		if (this.isPvPTeam)
		{
			// Team matches take the wave from the local player in the PvP controller, other modes
			// from the level manager; both put the total match time, with thousands separators,
			// into the gold label.
			this.wave.text = TSingleton<PvPGameFlowHandler>.Instance.PVPController.LocalPlayer.wave + string.Empty;
			this.gold.text = TSingleton<PvPGameFlowHandler>.Instance.TotalMatchTime.ToString("n0");
		}
		else
		{
			this.wave.text = SingletonGame<LevelManager>.Instance.GetWave() + string.Empty;
			this.gold.text = TSingleton<PvPGameFlowHandler>.Instance.TotalMatchTime.ToString("n0");
		}
		if (this.award != null)
		{
			// Team mode pays bet × 2; otherwise bet × maxPlayer, so a bet of 500 with 4 players
			// shows 2,000.
			int prize = (!this.isPvPTeam) ? (config.bet * config.maxPlayer) : (config.bet * 2);
			this.award.text = prize.ToString("n0");
		}
		if (this.awardIcon != null)
		{
			// Image index 0 is used for crystal bets and 1 for any other bet type.
			this.awardIcon.ChangeImageUI((config.betType != BetType.Crystal) ? 1 : 0, false);
		}
		if (this.layoutAward != null)
		{
			this.layoutAward.enabled = true;
		}
		UIGameplay.instance.bgDark.SetActive(true);
		// ShowUI waits one second before marking the end game as successful for the back-button
		// handler.
		base.StartCoroutine(this.ShowUI());
		this.ShowBonus();
		this.ShowTotal();
		// The play count and quest 22 update run after both wins and losses.
		AchivermentManager.timesPlayPVP++;
		Singleton<AchivermentManager>.Instance.UpdateData();
		DailyQuestManager.UpdateData(1, TypeDailyQuest.PVP, 22);
		// In two-player matches the normal button group hides in arena mode or when the chat
		// manager reports going to chat or replay after the match; every other case shows it.
		if (config.maxPlayer == 2)
		{
			if (ItemManager.pvpMode == PvPMode.PVPArena)
			{
				if (this.normalGroup != null)
				{
					this.normalGroup.SetActive(false);
				}
			}
			else if (InGameChatManager.Instance.IsGoChatAfterMatch() || InGameChatManager.Instance.IsReplayAfterMatch())
			{
				if (this.normalGroup != null)
				{
					this.normalGroup.SetActive(false);
				}
			}
			else if (this.normalGroup != null)
			{
				this.normalGroup.SetActive(true);
			}
		}
		else if (this.normalGroup != null)
		{
			this.normalGroup.SetActive(true);
		}
		if (this.testBug != null)
		{
			// The test marker is visible only while the forceWinTest flag is set.
			this.testBug.SetActive(ItemManager.forceWinTest);
		}
	}

	private IEnumerator ShowCrystal()
	{
		yield return new WaitForSeconds(1f);
		this.awardIcon.gameObject.SetActive(true);
		yield break;
	}

	private void OnEnable()
	{
		// The floating ad appears only on a win once the stored level is above 3, but OnDisable
		// hides it in every case, along with the backdrop turned on in Start.
		if (DecodeData.Get(GAMESTATE.LEVEL, 1) > 3 && this.isWin)
		{
			Singleton<ABIPlugins.CrossAdsManager>.Instance.ShowFloatAds();
		}
	}

	private void OnDisable()
	{
		UIGameplay.instance.bgDark.SetActive(false);
		Singleton<ABIPlugins.CrossAdsManager>.Instance.HideFloatAds();
	}

	private void ShowBonus()
	{
		if (this.isWin)
		{
			// Winners see "+winPointEnd" and add it to clan points only when it is positive;
			// losers see "-losePointEnd" and contribute nothing.
			this.bonusPoint.text = "+" + RoomManager.winPointEnd.ToString("n0");
			if (RoomManager.winPointEnd > 0)
			{
				Singleton<DungRequestBehaviour>.Instance.ContributeClanPoint(ClanPointSupply.PvP, RoomManager.winPointEnd);
			}
		}
		else
		{
			this.bonusPoint.text = "-" + RoomManager.losePointEnd.ToString("n0");
		}
	}

	private void ShowTotal()
	{
		// Shows the stored PvP point total, which reads as 0 when nothing is stored.
		this.totalPoint.text = string.Empty + DecodeData.Get(GAMESTATE.PVP_POINT, 0);
	}

	private IEnumerator ShowUI()
	{
		yield return new WaitForSeconds(1f);
		Singleton<EventBackButton>.Instance.endGameSuccess = true;
		yield break;
	}

	public void ShareWin()
	{
		// Shares a screenshot together with a fixed text string through the Share singleton.
		Singleton<Share>.Instance.ShareScreenshotWithText("http://game-news.example/2018/07/space-shooter.html");
	}

	public void ReplayTimeOut()
	{
		// Disables the replay button and hides both replay labels, skipping any reference that is
		// unset.
		if (this.replayBtn != null)
		{
			this.replayBtn.interactable = false;
		}
		if (this.replay != null)
		{
			this.replay.gameObject.SetActive(false);
		}
		if (this.replayMsg != null)
		{
			this.replayMsg.gameObject.SetActive(false);
		}
	}

	public void ShowRejoindCount(int count)
	{
		// Arena mode never changes the message. The four 1v1 types hide it at count 0 and
		// otherwise show a fixed rejoined text. Other types only set the text, using the singular
		// key for counts up to 1 and the plural key above that, without changing visibility.
		if (this.replayMsg != null && ItemManager.pvpMode != PvPMode.PVPArena)
		{
			PvPGameConfig config = TSingleton<PvPGameFlowHandler>.Instance.Config;
			if (config.pvpType == PVPType.PvP1vs1 || config.pvpType == PVPType.PvP1vs1Chat || config.pvpType == PVPType.PvP1vs1Clan || config.pvpType == PVPType.PvP1vs1Super)
			{
				if (count == 0)
				{
					this.replayMsg.gameObject.SetActive(false);
				}
				else
				{
					this.replayMsg.gameObject.SetActive(true);
					this.replayMsg.text = TSingleton<LocalizationManager>.Instance.GetLocalizedValue("txt_opt_rejoined");
				}
			}
			else if (count <= 1)
			{
				this.replayMsg.text = TSingleton<LocalizationManager>.Instance.GetLocalizedValue("txt_replay_rejoind_1", count, null);
			}
			else
			{
				this.replayMsg.text = TSingleton<LocalizationManager>.Instance.GetLocalizedValue("txt_replay_rejoind", count, null);
			}
		}
	}
}
