/*
 * Turns game results, purchases, rewards and ad clicks into Firebase Analytics events, with one
 * thin method per event and two methods for user properties. Many methods put a value into the
 * event name itself, such as a difficulty, level, ship, sku, reason or card. Each distinct value
 * then becomes a separate event name, while other methods send the value as a single named
 * parameter. The methods keep no state of their own and log at once when called.
 */
using Firebase.Analytics;
using UnityEngine;

// Sends the game's analytics events to Firebase Analytics.
public class AnalysticManager : Singleton<AnalysticManager>
{
	public void PlayMode(ModePlay mode)
	{
		FirebaseAnalytics.LogEvent("PlayMode", "mode", mode.ToString());
	}

	public void BossMode(TypeBossMode mode, int level)
	{
		FirebaseAnalytics.LogEvent("BossMode_" + mode, "level", level);
	}

	public void WinCamPaign(LevelCaimpaign difficulty, int level, int ship)
	{
		// The difficulty's enum member name follows WinCampaign_ in the event name, and the level
		// goes as an int parameter.
		FirebaseAnalytics.LogEvent("WinCampaign_" + difficulty, "level", level);
	}

	public void LoseCamPaign(LevelCaimpaign difficulty, int level, int wave)
	{
		// Difficulty and level both go into the name, so every pair is its own event; level 12
		// gives LoseCampaign_ plus the difficulty plus _12, with the wave reached as the
		// parameter.
		FirebaseAnalytics.LogEvent("LoseCampaign_" + difficulty + "_" + level, "wave", wave);
	}

	public void FirstTimeLevelWin(int level, int turn)
	{
		// Each level gets its own event name, so FirstWin_5 and FirstWin_6 are counted apart.
		FirebaseAnalytics.LogEvent("FirstWin_" + level, "turn", turn);
	}

	public void UseSpaceshipWinCampaign(int level, int ship)
	{
		FirebaseAnalytics.LogEvent("WinWithShip_" + ship, "level", level);
	}

	public void UseSpaceshipLoseCampaign(int level, int ship)
	{
		FirebaseAnalytics.LogEvent("LoseWithShip_" + ship, "level", level);
	}

	public void WinPVP(TypePvP type, int bet)
	{
		// The TypePvP member name follows Win directly, with no underscore between them.
		FirebaseAnalytics.LogEvent("Win" + type, "bet", bet);
	}

	public void LosePVP(TypePvP type, int bet)
	{
		FirebaseAnalytics.LogEvent("Lose" + type, "bet", bet);
	}

	public void EndLess(int wave)
	{
		FirebaseAnalytics.LogEvent("Endless", "wave", wave);
	}

	public void StateVictoryEndless(int milestone)
	{
		FirebaseAnalytics.LogEvent("VictoryEndless", "milestone", milestone);
	}

	public void EndGameEvent(bool isWin, int level)
	{
		// A win and a loss share the level parameter and differ only by event name.
		FirebaseAnalytics.LogEvent(isWin ? "WinEvent" : "LoseEvent", "level", level);
	}

	public void CollectAwardEvent(int task)
	{
		FirebaseAnalytics.LogEvent("CollectAwardEvent", "task", task);
	}

	public void WinDroneMission(int level)
	{
		FirebaseAnalytics.LogEvent("WinDroneMission", "level", level);
	}

	public void LoseDroneMission(int level)
	{
		FirebaseAnalytics.LogEvent("LoseDroneMission", "level", level);
	}

	public void JoinPvPFromChat(int bet)
	{
		FirebaseAnalytics.LogEvent("JoinPvPFromChat", "bet", bet);
	}

	public void LeageTournament(int league)
	{
		FirebaseAnalytics.LogEvent("LeagueTournament", "league", league);
	}

	public void DailyTask(int id)
	{
		FirebaseAnalytics.LogEvent("DailyTask", "id", id);
	}

	public void DailyTaskDone(int id)
	{
		FirebaseAnalytics.LogEvent("DailyTaskDone", "id", id);
	}

	public void Spin(int slot)
	{
		FirebaseAnalytics.LogEvent("Spin", "slot", slot);
	}

	public void CustomItem(string item, string detail)
	{
		// Here the caller's item string is the parameter name and detail is its value, unlike the
		// fixed parameter names elsewhere.
		FirebaseAnalytics.LogEvent("CustomItem", item, detail);
	}

	public void CollectTicket(int amount, string reason)
	{
		// The reason is added to the name, so each distinct reason string is a separate event.
		FirebaseAnalytics.LogEvent("CollectTicket_" + reason, "amount", amount);
	}

	public void CollectNormalChest(CollectChest reason)
	{
		// ToString sends the CollectChest member name, such as Boss, rather than its number.
		FirebaseAnalytics.LogEvent("CollectNormalChest", "reason", reason.ToString());
	}

	public void CollectEpicChest(CollectChest reason)
	{
		FirebaseAnalytics.LogEvent("CollectEpicChest", "reason", reason.ToString());
	}

	public void IAP(string sku)
	{
		FirebaseAnalytics.LogEvent("IAP", "sku", sku);
	}

	public void FirstIap(string sku)
	{
		FirebaseAnalytics.LogEvent("FirstIAP", "sku", sku);
	}

	public void IapX2Gold(string pack)
	{
		FirebaseAnalytics.LogEvent("IAPX2Gold", "pack", pack);
	}

	public void IapX2Crystal(string pack)
	{
		FirebaseAnalytics.LogEvent("IAPX2Crystal", "pack", pack);
	}

	public void IapTimes(string sku, int times)
	{
		// The sku goes into the name and the count goes in the times parameter, so there is one
		// event name per sku.
		FirebaseAnalytics.LogEvent("IAPTimes_" + sku, "times", times);
	}

	public void VideoPopupShow(string place)
	{
		FirebaseAnalytics.LogEvent("VideoPopupShow", "place", place);
	}

	public void VideoPopupClick(string place)
	{
		FirebaseAnalytics.LogEvent("VideoPopupClick", "place", place);
	}

	public void VideoWatched(string place)
	{
		FirebaseAnalytics.LogEvent("VideoWatched", "place", place);
	}

	public void ShowBonus()
	{
		// This is an event with no parameters, so only how often it happens is recorded.
		FirebaseAnalytics.LogEvent("ShowBonus");
	}

	public void ClickBonus()
	{
		FirebaseAnalytics.LogEvent("ClickBonus");
	}

	public void ShowDoubleGold()
	{
		FirebaseAnalytics.LogEvent("ShowDoubleGold");
	}

	public void ClickDoubleGold()
	{
		FirebaseAnalytics.LogEvent("ClickDoubleGold");
	}

	public void ClickSaveMe()
	{
		FirebaseAnalytics.LogEvent("ClickSaveMe");
	}

	public void UnlockCard(int level, string card)
	{
		// The card name goes into the event name, and the level is the parameter.
		FirebaseAnalytics.LogEvent("UnlockCard_" + card, "level", level);
	}

	// The player's properties the events are split by.
	public void SetLevelProperties()
	{
		// User property values are strings, so the stored level is converted with ToString.
		FirebaseAnalytics.SetUserProperty("level", DecodeData.Get(GAMESTATE.LEVEL, 1).ToString());
	}

	public void SetDayTotalPlayPropertie(int days)
	{
		FirebaseAnalytics.SetUserProperty("day_total_play", days.ToString());
	}
}
