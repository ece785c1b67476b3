/*
 * Tournament client state as a singleton, plus a reward row type and a ranked-row UI component.
 * Init stores the player, then asynchronously reads the tournament config and reward tiers.
 * FireEventCountDown then picks the tournament window to show and starts a countdown toward its
 * next boundary. Each countdown's finish handler calls FireEventCountDown again, so the state
 * moves forward from Coming to OnGoing to OnRewarding and on to the next window. Best wave, match
 * time, the on-top flag, the claim flag and the total score are kept in PlayerPrefs across
 * sessions. Claim turns the current reward into leaderboard score.
 */
using System;
using System.Collections.Generic;
using AbiClientLib;
using AbiClientLib.Data;
using AbiClientLib.Request;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Init must run before the other public members, because they read mAsynPlayerInfo, mTourConfig
/// and mTourTimeInfo, which start out null and are filled by Init and its asynchronous config read.
/// </summary>
public class TournamentHandler : TSingleton<TournamentHandler>
{
    /// <summary>
    /// Raised with StartTournament, StartReward or EndTournament when a countdown finishes, just
    /// before the state is evaluated again.
    /// </summary>
    public OnTournamentEvent OnTournamentEvent;
    /// <summary>
    /// Receives the current state and UI data, or Ended with null when there is no tournament, no
    /// config or incomplete data.
    /// </summary>
    public OnTournamentStateChange OnTournamentStateChange;
    public TimeTickEvent onEndTimeTickEvent;
    public TimeTickEvent onStartTimeTickEvent;
    public TimeTickEvent onRewardTimeTickEvent;
    /// <summary>
    /// Each clock is created on first need in FireEventCountDown and reused for later countdowns.
    /// </summary>
    private CountDownClock onEndEventClock;
    private CountDownClock onStartEventClock;
    private CountDownClock onRewardEventClock;
    private PlayerInfo mAsynPlayerInfo;
    private TopPlayerInfo mSynTopUserInfo;
    private TournamentConfig mTourConfig;
    private TournamentDetail mTourDetail;
    private TournamentTimeInfo mTourTimeInfo;
    private TournamentTimeInfo[] mTournamentTimeInfos;
    /// <summary>
    /// Replaced in UpdateRewardInfo when the local player appears in a reward tier, and set to null
    /// by ResetAllPlayerState. The My* properties read it only while the on-top flag is set.
    /// </summary>
    private RewardInfo mLocalPlayerRewardInfo = new RewardInfo();
    private List<RewardInfo> rewardInfos = new List<RewardInfo>();
    private List<TopPlayerInfo> mTopPlayerInfo = new List<TopPlayerInfo>();
    private FirebaseTournament mFirebaseTour = new FirebaseTournament();
    private bool isPause;
    private string myRank;
    /// <summary>
    /// The league is stored before the id check, so it is kept even when Init returns early. The
    /// player starts from the saved wave and match time, and the leaderboard entry starts from the
    /// saved total score.
    /// </summary>
    public void Init(string id, string userId, string nickname, LeagueType myLeague, bool createDatabase = false)
    {
        this.myLeague = myLeague;
        if (string.IsNullOrEmpty(id))
        {
            Debug.LogError(string.Format("Invalid id. id must not be null or empty!!!"));
            return;
        }
        this.mAsynPlayerInfo = new PlayerInfo(id, userId, nickname, GetLocalSaveWave(), GetLocalSaveMatchTime());
        this.mSynTopUserInfo = ParseLeaderUser(mAsynPlayerInfo);
        LoadCurrentScate();
    }
    public void JoinTournament()
    {
        // Needs the config and the selected time window; the window's start string identifies the
        // tournament in each server call.
        Singleton<RequestMananger>.Instance.PlayTournament.Play(mTourConfig.date, mTourTimeInfo.start, mTourConfig.req, null);
        Singleton<AnalysticManager>.Instance.LeageTournament(ItemManager.tournamentLeague);
    }
    public void UpdateOnlyTournamentDetail()
    {
        // Replaces mTourDetail with whatever the read returns, without rebuilding reward info.
        mFirebaseTour.ReadTournamentDetail(mTourConfig.date, mTourTimeInfo.start, (tourDetail) =>
        {
            mTourDetail = tourDetail;
        });
    }
    /// <summary>
    /// Saves the local best before sending. The score sent uses the passed wave and time, not the
    /// saved best.
    /// </summary>
    public void SendUserMatchInfo(int wave, string time, Action callback)
    {
        SaveLocalBestWave(wave, time);
        var tourUserScore = new AbiClientLib.Data.TournamentUserScore();
        tourUserScore.wave = wave;
        tourUserScore.id = mAsynPlayerInfo.id;
        tourUserScore.maTime = time;
        tourUserScore.nickname = mAsynPlayerInfo.nickname;
        Singleton<RequestMananger>.Instance.UpdateTopTournament.UpdateTournament(mTourConfig.date, mTourTimeInfo.start, tourUserScore, (tourDetail) =>
        {
            // mTourDetail must already be set, because only some of its fields are overwritten
            // here.
            mTourDetail.rewards = tourDetail.rewards;
            mTourDetail.players = tourDetail.players;

            if (tourDetail.records != null)
            {
                // Ends as the wave of the last record. For records with waves 30, 25 and 20 it is
                // 20, so a submitted wave of 22 sets the on-top flag. With zero records it stays
                // int.MaxValue and the flag is never set.
                var lastPlayerWave = int.MaxValue;

                mTourDetail.playerInfos = new PlayerInfo[tourDetail.records.Count];
                for (int i = 0; i < tourDetail.records.Count; i++)
                {
                    var user = tourDetail.records[i];
                    mTourDetail.playerInfos[i] = new PlayerInfo();
                    mTourDetail.playerInfos[i].id = user.id;
                    mTourDetail.playerInfos[i].maTime = user.maTime;
                    mTourDetail.playerInfos[i].nickname = user.nickname;
                    mTourDetail.playerInfos[i].wave = user.wave;
                    lastPlayerWave = user.wave;
                }

                // Must run before UpdateRewardInfo so the local player object is the server's
                // record when reward tiers are matched by id.
                CheckSetLocalPlayerInfo(mTourDetail.playerInfos);

                UpdateRewardInfo(mTourDetail.playerInfos, mTourDetail.rewards);

                if (wave >= lastPlayerWave)
                {
                    SavePlayerGetOnTop(true);
                }
            }

            // Runs whether or not the response carried records.
            if (callback != null)
            {
                callback();
            }
        });
    }
    /// <summary>
    /// Serves the cached list and rank unless a reload is asked for or the cache is empty;
    /// otherwise reads from Firebase and refreshes the cache.
    /// </summary>
    public void ReadTopAllTournamentUser(Action<List<TopPlayerInfo>, string> callback, bool reloadFromServer)
    {
        if (!reloadFromServer && mTopPlayerInfo != null && mTopPlayerInfo.Count > 0)
        {
            if (callback != null)
            {
                callback(mTopPlayerInfo, myRank);
            }
            return;
        }

        mFirebaseTour.ReadTopAllTournamentInfo(this.mAsynPlayerInfo, (topPlayer, rank) =>
        {
            this.mTopPlayerInfo = topPlayer;
            myRank = rank;
            if (callback != null)
            {
                callback(mTopPlayerInfo, rank);
            }
        });
    }
    public bool IsShowClaimButton()
    {
        var isGetOnTop = IsPlayerGetOnTop();
        // The claim flag is stored per league, under "claim" followed by the league's number.
        var isClaimed = PlayerPrefs.GetInt("claim" + (int)myLeague, 0) == 1;
        var isCurTourLeague = (int)ItemManager.activeTourCP == ItemManager.tournamentLeague;
        return isGetOnTop && !isClaimed && isCurTourLeague;
    }
    /// <summary>
    /// Adds the current reward score to the saved total and pushes it to the all-time leaderboard.
    /// The reset afterwards clears the on-top flag, so a second Claim adds nothing.
    /// </summary>
    public void Claim()
    {
        var myLeague = (int)this.myLeague;
        PlayerPrefs.SetInt("claim" + myLeague, 1);
        var isGetOnTop = IsPlayerGetOnTop();
        if (isGetOnTop)
        {
            var newestSumScore = SaveLocalTotalScore(mLocalPlayerRewardInfo.rewardScore);
            mSynTopUserInfo.score = newestSumScore;
            mFirebaseTour.AddOrUpdateTopAllTournamentUser(mSynTopUserInfo, (newestMinBestScore, topUser, rank) =>
            {
                this.mTopPlayerInfo = topUser;
                myRank = rank;
            });
        }
        ResetAllPlayerState();

    }
    public void UpdateMyInfo(string name)
    {
        if (mAsynPlayerInfo != null)
        {
            mAsynPlayerInfo.nickname = name;
        }
    }
    /// <summary>
    /// Adds to the stored total and returns it. A total of 120 with 50 added stores and returns
    /// 170.
    /// </summary>
    private int SaveLocalTotalScore(int additionalScore)
    {
        var totalScore = PlayerPrefs.GetInt("ttscore", 0);
        totalScore = totalScore + additionalScore;
        PlayerPrefs.SetInt("ttscore", totalScore);
        return totalScore;
    }
    /// <summary>
    /// Rebuilds one reward row per ranked player, up to the number of reward tiers; players beyond
    /// the last tier get no row. The gold or crystal amount is the tier percentage of the total
    /// pool, rounded up. With 12.5 and 1000 that is 12.5 / 100 * 1000 = 125. The division is in
    /// float because rewardPercentage is float. Gold amounts then pass through GMath.Round.
    /// </summary>
    private void UpdateRewardInfo(PlayerInfo[] playerInfos, int totalRewards)
    {
        if (playerInfos != null)
        {
            rewardInfos.Clear();
            BonusType bonusType = ParseEnumBonusType(mTourConfig.bonusType);
            for (int i = 0; i < playerInfos.Length; i++)
            {
                if (i < rewardScore.Length)
                {
                    var rewardInfo = new RewardInfo();
                    rewardInfo.rewardScore = (int)rewardScore[i];
                    rewardInfo.rewardGoldOrCrystal = Mathf.CeilToInt(rewardPercentage[i] / 100 * totalRewards);
                    if (bonusType == BonusType.Gold)
                    {
                        rewardInfo.rewardGoldOrCrystal = GMath.Round(rewardInfo.rewardGoldOrCrystal);
                    }
                    rewardInfo.rewardChess = rewardQuality[i];
                    rewardInfo.chessType = rewardChessType[i];
                    rewardInfos.Add(rewardInfo);
                    // The local player's row also gets its 1-based position, so the first record
                    // gives topIndex 1.
                    if (playerInfos[i].id.Equals(mAsynPlayerInfo.id))
                    {
                        this.mLocalPlayerRewardInfo = new RewardInfo();
                        this.mLocalPlayerRewardInfo.topIndex = i + 1;
                        this.mLocalPlayerRewardInfo.rewardGoldOrCrystal = Mathf.CeilToInt(rewardPercentage[i] / 100 * totalRewards);
                        this.mLocalPlayerRewardInfo.rewardScore = (int)rewardScore[i];
                        this.mLocalPlayerRewardInfo.rewardType = ParseEnumBonusType(mTourConfig.bonusType);
                        this.mLocalPlayerRewardInfo.chessType = rewardChessType[i];
                        this.mLocalPlayerRewardInfo.rewardChess = rewardQuality[i];
                        if (mLocalPlayerRewardInfo.rewardType == BonusType.Gold)
                        {
                            mLocalPlayerRewardInfo.rewardGoldOrCrystal = GMath.Round(this.mLocalPlayerRewardInfo.rewardGoldOrCrystal);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Any value other than the exact name of Gold maps to Crystal. A null argument throws.
    /// </summary>
    private BonusType ParseEnumBonusType(string bonusType)
    {
        if (bonusType.Equals(BonusType.Gold.ToString()))
        {
            return BonusType.Gold;
        }

        return BonusType.Crystal;
    }
    /// <summary>
    /// Builds new PlayerInfo objects, so the returned list does not share instances with
    /// mTourDetail.
    /// </summary>
    private List<PlayerInfo> ParsePlayers(PlayerInfo[] player)
    {
        var rs = new List<PlayerInfo>();
        for (int i = 0; i < player.Length; i++)
        {
            var item = player[i];
            rs.Add(new PlayerInfo(item.id, item.userId, item.nickname, item.wave, item.maTime));
        }
        return rs;
    }
    /// <summary>
    /// Clears the saved tournament wave, the claim flag, the on-top flag, the reward rows and the
    /// saved best wave and match time.
    /// </summary>
    private void ResetAllPlayerState()
    {
        PlayerPrefs.SetInt("HighWaveCurrentTournament", 0);
        PlayerPrefs.SetInt("claim" + (int)myLeague, 0);
        mLocalPlayerRewardInfo = null;
        SavePlayerGetOnTop(false);
        rewardInfos.Clear();
        ResetMyWave();
    }
    private void SavePlayerGetOnTop(bool yes)
    {
        PlayerPrefs.SetInt("playerOnTop", yes ? 1 : 0);
    }
    public bool IsPlayerGetOnTop()
    {
        return PlayerPrefs.GetInt("playerOnTop", 0) == 1;
    }
    /// <summary>
    /// Builds the three boundary times from the config date and the window's time strings. The
    /// checks run in order: before start is Coming, after end is Ended, start through reward
    /// inclusive is OnGoing, then reward through end is OnRewarding. At exactly the reward time the
    /// state is OnGoing, because that check comes first.
    /// </summary>
    private EventState GetEventState(DateTime now, TournamentConfig tournamentConfig, TournamentTimeInfo tourTime)
    {
        var tourStartTime = DateTimeUtils.ConvertToFullDateTime(tournamentConfig.date, tourTime.start);
        var rewardTime = DateTimeUtils.ConvertToFullDateTime(tournamentConfig.date, tourTime.reward);
        var endTourTime = DateTimeUtils.ConvertToFullDateTime(tournamentConfig.date, tourTime.end);
        if (DateTime.Compare(now, tourStartTime) < 0)
        {
            return EventState.Coming;
        }
        else if (DateTime.Compare(now, endTourTime) > 0)
        {
            return EventState.Ended;
        }
        else if (DateTime.Compare(now, tourStartTime) >= 0 && DateTime.Compare(now, rewardTime) <= 0)
        {
            return EventState.OnGoing;
        }
        else if (DateTime.Compare(now, rewardTime) >= 0 && DateTime.Compare(now, endTourTime) <= 0)
        {
            return EventState.OnRewarding;
        }

        return EventState.Ended;
    }
    void OnApplicationPause()
    {
        // Flips the flag on each call, whatever the pause argument is.
        isPause = !isPause;
    }
    /// <summary>
    /// Chooses a window with priority OnGoing, then OnRewarding, then Coming, then Ended. It resets
    /// local progress when needed and starts the countdown for the chosen state. The countdown
    /// finish handlers call this method again.
    /// </summary>
    private void FireEventCountDown()
    {
        mTourTimeInfo = FindTourByState(mTournamentTimeInfos, EventState.OnGoing);
        string currentTourId = PlayerPrefs.GetString("currentTourId", string.Empty);
        // A stored id that differs from the ongoing window's start means a new tournament has
        // begun, so local progress from the previous one is cleared.
        if (!string.IsNullOrEmpty(currentTourId) && mTourTimeInfo != null && !mTourTimeInfo.start.Equals(currentTourId))
        {
            this.ResetAllPlayerState();
        }
        if (mTourTimeInfo != null)
        {
            PlayerPrefs.SetString("currentTourId", mTourTimeInfo.start);
        }
        if(mTourTimeInfo == null)
        {
            mTourTimeInfo = FindTourByState(mTournamentTimeInfos, EventState.OnRewarding);
        }
        if (mTourTimeInfo == null)
        {
            mTourTimeInfo = FindTourByState(mTournamentTimeInfos, EventState.Coming);
        }
        if (mTourTimeInfo == null)
        {
            mTourTimeInfo = FindTourByState(mTournamentTimeInfos, EventState.Ended);
        }
        if (mTourTimeInfo == null)
        {
            ResetAllPlayerState();
            if (OnTournamentStateChange != null)
            {
                OnTournamentStateChange(EventState.Ended, null);
            }
        }
        else
        {
            // The state is computed again from the current time for the chosen window, and it
            // drives the branches below.
            var currentTime = AsynDateTime.Now;
            var state = GetEventState(currentTime, mTourConfig, mTourTimeInfo);
            if (state == EventState.Coming || state == EventState.Ended)
            {
                ResetAllPlayerState();
            }
            if (state == EventState.OnGoing || state == EventState.OnRewarding || state == EventState.Coming)
            {
                if (state == EventState.Coming)
                {
                    if (onStartEventClock == null)
                    {
                        onStartEventClock = CountDownClock.CreateClockInstance(true);
                    }
                    var _startTime = DateTimeUtils.ConvertToFullDateTime(mTourConfig.date, mTourTimeInfo.start);
                    // The finish handler, OnStartEventFire, re-evaluates once the start time is
                    // reached.
                    onStartEventClock.StartCountDown(_startTime, onStartTimeTickEventFire, OnStartEventFire);
                    FireTournamentStateLoadedEvent();
                }
                else
                {
                    // The state is captured before this asynchronous read, and the callback
                    // branches on that captured value.
                    mFirebaseTour.ReadTournamentDetail(mTourConfig.date, mTourTimeInfo.start, (tourDetail) =>
                    {
                        this.mTourDetail = tourDetail;
                        // Reward rows and the local player are updated only when the player's
                        // league matches the league of the active tournament.
                        if (mTourDetail != null && (int)this.myLeague == ItemManager.tournamentLeague)
                        {
                            CheckSetLocalPlayerInfo(mTourDetail.playerInfos);
                            UpdateRewardInfo(mTourDetail.playerInfos, mTourDetail.rewards);
                        }

                        if (state == EventState.OnGoing)
                        {
                            if (onRewardEventClock == null)
                            {
                                onRewardEventClock = CountDownClock.CreateClockInstance(true);
                            }
                            var _rewardTime = DateTimeUtils.ConvertToFullDateTime(mTourConfig.date, mTourTimeInfo.reward);
                            // The countdown runs to the reward time, when OnRewardEventFire
                            // re-evaluates into the rewarding state.
                            onRewardEventClock.StartCountDown(_rewardTime, onRewardTimeTickEventFire, OnRewardEventFire);
                            FireTournamentStateLoadedEvent();
                        }
                        else if (state == EventState.OnRewarding)
                        {
                            if (onEndEventClock == null)
                            {
                                onEndEventClock = CountDownClock.CreateClockInstance(true);
                            }
                            var _endTime = DateTimeUtils.ConvertToFullDateTime(mTourConfig.date, mTourTimeInfo.end);
                            // The countdown runs to the end time, after which OnEndEventFire moves
                            // on to the next window or to Ended.
                            onEndEventClock.StartCountDown(_endTime, onEndTimeTickEventFire, OnEndEventFire);
                            FireTournamentStateLoadedEvent();
                        }

                    });
                }
            }
            else
            {
                ResetAllPlayerState();
                if (OnTournamentStateChange != null)
                {
                    OnTournamentStateChange(EventState.Ended, null);
                }
            }
        }
    }
    /// <summary>
    /// tournamentTimeList list must be sorted by startTime
    /// </summary>
    private TournamentTimeInfo FindTourByState(TournamentTimeInfo[] tournamentTimeList, EventState state)
    {
        // Returns the first window, in array order, whose state matches. A null array returns
        // null.
        if (tournamentTimeList == null)
        {
            return null;
        }
        var currentTime = AsynDateTime.Now;
        for (int i = 0; i < tournamentTimeList.Length; i++)
        {
            var tourState = GetEventState(currentTime, mTourConfig, tournamentTimeList[i]);
            if (tourState == state)
            {
                return tournamentTimeList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// These four arrays are indexed by reward tier and sized to the tier count by ParseRewardData.
    /// UpdateRewardInfo bounds its loop by rewardScore.Length.
    /// </summary>
    private float[] rewardPercentage;
    private float[] rewardScore;
    private int[] rewardQuality;
    private RewardType[] rewardChessType;
    /// <summary>
    /// Entries for each tier are sorted by type. Gold percent goes to rewardPercentage, chest or
    /// crystal goes to quality and type, and score goes to rewardScore. A value a tier lacks stays
    /// 0. When one tier has several entries of the same kind, the last one wins.
    /// </summary>
    private void ParseRewardData(List<AbiClientLib.Data.TournamentReward> rankRewards)
    {
        rewardQuality = new int[rankRewards.Count];
        rewardChessType = new RewardType[rankRewards.Count];
        rewardScore = new float[rankRewards.Count];
        rewardPercentage = new float[rankRewards.Count];
        for (int i = 0; i < rankRewards.Count; i++)
        {
            for (int j = 0; j < rankRewards[i].rewards.Count; j++)
            {
                var item = rankRewards[i].rewards[j];

                if (item.rewardType == AbiClientLib.Data.RewardType.PERCENT_GOLD)
                {
                    rewardPercentage[i] = item.amount;
                }
                else if (item.rewardType == AbiClientLib.Data.RewardType.NORMAL_CHEST ||
                    item.rewardType == AbiClientLib.Data.RewardType.EPIC_CHEST ||
                    item.rewardType == AbiClientLib.Data.RewardType.CRYSTAL)
                {
                    rewardQuality[i] = (int)item.amount;
                    // Converts between the two RewardType enums by their numeric value.
                    rewardChessType[i] = (RewardType)item.rewardType;
                }
                else if (item.rewardType == AbiClientLib.Data.RewardType.SCORE)
                {
                    rewardScore[i] = item.amount;
                }
            }
        }
    }
    public bool checkUpdate = false;
    private void LoadCurrentScate()
    {
        // A null config, or a config with zero or fewer tours, is reported to listeners as Ended
        // with null data.
        mFirebaseTour.ReadTournamentConfig((tournamentConfig, rankRewards) =>
        {
            this.mTourConfig = tournamentConfig;
            if (mTourConfig != null)
            {
                ParseRewardData(rankRewards);
                if (mTourConfig.numTour > 0)
                {
                    this.mTournamentTimeInfos = TournamentTimeInfo.ParseList(mTourConfig);
                }
                if (mTourConfig.numTour > 0)
                {
                    FireEventCountDown();
                }
                else
                {
                    if (OnTournamentStateChange != null)
                    {
                        OnTournamentStateChange(EventState.Ended, null);
                    }
                }
            }
            else
            {
                if (OnTournamentStateChange != null)
                {
                    OnTournamentStateChange(EventState.Ended, null);
                }
            }
        });
    }
    /// <summary>
    /// Forwards the clock's tick string to the public event, if anyone subscribes.
    /// </summary>
    private void onRewardTimeTickEventFire(string data)
    {
        if (onRewardTimeTickEvent != null)
        {
            onRewardTimeTickEvent(data);
        }
    }
    private void onStartTimeTickEventFire(string data)
    {
        if (onStartTimeTickEvent != null)
        {
            onStartTimeTickEvent(data);
        }
    }
    private void onEndTimeTickEventFire(string data)
    {
        if (onEndTimeTickEvent != null)
        {
            onEndTimeTickEvent(data);
        }
    }
    /// <summary>
    /// Raises the tournament event first, then evaluates the state again.
    /// </summary>
    private void OnStartEventFire()
    {
        if (OnTournamentEvent != null)
        {
            OnTournamentEvent(EventFireState.StartTournament);
        }
        FireEventCountDown();
    }
    private void OnEndEventFire()
    {
        if (OnTournamentEvent != null)
        {
            OnTournamentEvent(EventFireState.EndTournament);
        }
        FireEventCountDown();
    }
    private void OnRewardEventFire()
    {
        if (OnTournamentEvent != null)
        {
            OnTournamentEvent(EventFireState.StartReward);
        }
        FireEventCountDown();
    }
    private bool isRewarding;

    /// <summary>
    /// Swaps the local player object for the server record with the same id, so later wave and
    /// match time edits go to that record. The array must be non-null.
    /// </summary>
    private void CheckSetLocalPlayerInfo(PlayerInfo[] playerInfos)
    {
        foreach (var item in playerInfos)
        {
            if (item.id.Equals(mAsynPlayerInfo.id))
            {
                mAsynPlayerInfo = item;
            }
        }
    }
    /// <summary>
    /// Sends the full UI data only when the config, detail and time window are all loaded;
    /// otherwise listeners get Ended with null.
    /// </summary>
    private void FireTournamentStateLoadedEvent()
    {
        if (OnTournamentStateChange != null)
        {
            if (mTourConfig != null && this.mTourDetail != null && this.mTourTimeInfo != null)
            {
                var currentTime = AsynDateTime.Now;
                var state = GetEventState(currentTime, mTourConfig, mTourTimeInfo);
                List<PlayerInfo> players = null;
                if (mTourDetail.playerInfos != null)
                {
                    players = ParsePlayers(mTourDetail.playerInfos);
                }
                OnTournamentStateChange(state, new UITourInfo(mTourDetail.players, mTourDetail.rewards, mTourConfig.req, ParseEnumBonusType(mTourConfig.bonusType), mTourConfig.level, players, rewardInfos));
            }
            else
            {
                OnTournamentStateChange(EventState.Ended, null);
            }
        }
    }
    private LeagueType myLeague;
    /// <summary>
    /// A higher wave replaces both wave and time. An equal wave compares the "m:s" strings as
    /// seconds and keeps the larger one. For example "02:30" is 150 and "03:05" is 185, so "03:05"
    /// is kept. Both strings need two integer parts, or int.Parse throws. The match time is saved
    /// on every call.
    /// </summary>
    private void SaveLocalBestWave(int newWave, string matchTime)
    {
        var curWave = PlayerPrefs.GetInt("wave", 0);
        if (newWave > curWave)
        {
            mAsynPlayerInfo.wave = newWave;
            mAsynPlayerInfo.maTime = matchTime;
            PlayerPrefs.SetInt("wave", newWave);

        }
        else if (newWave == curWave)
        {
            var oldTime = mAsynPlayerInfo.maTime.Split(':');
            var newTime = matchTime.Split(':');

            var oldTimeNumber = int.Parse(oldTime[0]) * 60 + int.Parse(oldTime[1]);
            var newTimeNumber = int.Parse(newTime[0]) * 60 + int.Parse(newTime[1]);
            if (oldTimeNumber < newTimeNumber)
            {
                mAsynPlayerInfo.maTime = matchTime;
            }
        }
        PlayerPrefs.SetString("matchTime", mAsynPlayerInfo.maTime);
    }
    private int GetLocalSaveWave()
    {
        return PlayerPrefs.GetInt("wave", 0);
    }
    private string GetLocalSaveMatchTime()
    {
        return PlayerPrefs.GetString("matchTime", "00:00");
    }
    private TopPlayerInfo ParseLeaderUser(PlayerInfo userInfo)
    {
        // The leaderboard entry is built from the locally saved total score, not a server value.
        int sumScore = GetLocalTotalScare();
        var data = new TopPlayerInfo(userInfo.id, userInfo.nickname, userInfo.userId, userInfo.countryCode);
        data.score = sumScore;
        return data;
    }
    public int GetLocalTotalScare()
    {
        return PlayerPrefs.GetInt("ttscore", 0);
    }
    public PlayerInfo AsynUserInfo
    {
        get
        {
            return mAsynPlayerInfo;
        }
    }

    public void SaveLocalMinBestScore(int score)
    {
        PlayerPrefs.SetInt("mbscore", score);
    }
    public int GetLocalMinBestScore()
    {
        return PlayerPrefs.GetInt("mbscore", 0);
    }
    /// <summary>
    /// Returns -1 when the player is not on top. The flag persists across sessions, so after a
    /// restart this can read the initial zero-filled RewardInfo until UpdateRewardInfo runs.
    /// </summary>
    public int MyTopPosition
    {
        get
        {
            return IsPlayerGetOnTop() ? mLocalPlayerRewardInfo.topIndex : -1;
        }
    }

    public int MyClaimReward
    {
        get
        {
            return IsPlayerGetOnTop() ? mLocalPlayerRewardInfo.rewardGoldOrCrystal : 0;
        }
    }
    public int RequireGoldOrCrystal
    {
        get
        {
            // Needs the config to be loaded.
            return mTourConfig.req;
        }
    }
    public int MyClaimScore
    {
        get
        {
            return IsPlayerGetOnTop() ? mLocalPlayerRewardInfo.rewardScore : 0;
        }
    }
    public int MyClaimRewardChess
    {
        get
        {
            return IsPlayerGetOnTop() ? mLocalPlayerRewardInfo.rewardChess : 0;
        }
    }
    public RewardType MyClaimRewardChessType
    {
        get
        {
            return IsPlayerGetOnTop() ? mLocalPlayerRewardInfo.chessType : RewardType.NormalChess;
        }
    }
    public BonusType RewardBonusType
    {
        get
        {
            return ParseEnumBonusType(mTourConfig.bonusType);
        }
    }
    /// <summary>
    /// Needs mAsynPlayerInfo to be set, which Init does for a non-empty id.
    /// </summary>
    public void ResetMyWave()
    {
        PlayerPrefs.SetInt("wave", 0);
        PlayerPrefs.SetString("matchTime", "00:00");
        mAsynPlayerInfo.wave = 0;
        mAsynPlayerInfo.maTime = "00:00";
    }
}
/// <summary>
/// One reward tier row; topIndex is 1-based and is set only for the local player's row.
/// </summary>
public class RewardInfo
{
    public int topIndex;
    public int rewardGoldOrCrystal;
    public int rewardChess;
    public RewardType chessType;
    public int rewardScore;
    public BonusType rewardType;
}

public class BaseRankItem : MonoBehaviour
{
    public Text nickName;
    public Text rank;
    public Image background;
    public Image flagCountry;
    public Image[] backgroundList;
    public GameObject[] backgroundListObj;
    public Sprite[] backgrounds;
    public Image topIcon;
    public Sprite[] topIcons;

    /// <summary>
    /// The rank number is shown only for rank 4 and above, because ranks 1 to 3 use icons and
    /// background variants.
    /// </summary>
    public virtual void SetData(UserBase data, RewardInfo rewardInfos, int _rank)
    {
        ChangeBackground(_rank);
        ChangeTopIcon(_rank);
        rank.gameObject.SetActive(_rank >= 4);
        rank.text = string.Format("{0}", _rank);
    }
    protected void ChangeBackground(int rank)
    {
        Debug.LogError("rank = " + rank);
        var _rank = rank;
        // Ranks outside 1 to 3 share the fourth variant, index 3.
        if(_rank >= 4 || _rank <= 0)
        {
            _rank = 4;
        }
        var index = _rank - 1;
        // Tries the single background first, then the background list, then falls back to showing
        // only the object at the chosen index.
        if(background != null && backgrounds.Length > index)
        {
            background.sprite = backgrounds[index];
        } 
        else if(backgroundList != null && backgroundList.Length > index)
        {
            for (int i = 0; i < backgroundList.Length; i++)
            {
                backgroundList[i].sprite = backgrounds[index];
            }
        } 
        else if (backgroundListObj != null)
        {
            for (int i = 0; i < backgroundListObj.Length; i++)
            {
                backgroundListObj[i].SetActive(index == i);
            }
        }
    }
    protected void ChangeTopIcon(int rank)
    {
        // topIcons needs at least four entries, because ranks outside 1 to 3 use index 3.
        if(rank >= 4 || rank <= 0)
        {
            rank = 4;
        }
        topIcon.sprite = topIcons[rank - 1];
        if(rank < 4)
        {
            // Only the top three icons take their native size.
            topIcon.SetNativeSize();
        }
    }
    public BaseRankItem Clone(string name)
    {
        // Creates a new empty GameObject with a fresh component; none of this row's fields are
        // copied.
        var goClone = new GameObject(name);
        return goClone.AddComponent<BaseRankItem>();
    }
}
