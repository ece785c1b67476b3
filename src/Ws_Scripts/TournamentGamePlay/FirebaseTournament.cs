using System;
using System.Collections.Generic;
using System.Globalization;
using AbiClientLib.Data;
using UnityEngine;

// Reads the day's tournaments (config and rank rewards), a tournament's state and the all-time ranking from the tournaments'
// store (Firebase; the game server keeps it), and writes the player's place in the ranking. A tournament is the one of the
// player's league (ItemManager.tournamentLeague). Reading the config syncs the game's clock (AsynDateTime) to the store's.
// A read that gets no answer reports no data: no config, no detail, an empty ranking.
public class FirebaseTournament
{
    private const string SERVER_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

    private GameObject requestHolder;

    public void ReadTournamentConfig(Action<TournamentConfig, List<TournamentReward>> callback)
    {
        var request = new ReadTournamentConfigRequest();
        request.league = ItemManager.tournamentLeague;
        Send<ReadTournamentConfigRequest, ReadTournamentConfigResponse>(request, (response) =>
        {
            if (response == null || response.config == null)
            {
                callback(null, null);
                return;
            }
            AsynDateTime.Sync(DateTime.ParseExact(response.serverTime, SERVER_TIME_FORMAT, CultureInfo.InvariantCulture));
            callback(response.config, response.rewards);
        });
    }

    public void ReadTournamentDetail(string date, string start, Action<TournamentDetail> callback)
    {
        var request = new ReadTournamentDetailRequest();
        request.league = ItemManager.tournamentLeague;
        request.date = date;
        request.start = start;
        Send<ReadTournamentDetailRequest, ReadTournamentDetailResponse>(request, (response) =>
        {
            callback(response == null ? null : response.detail);
        });
    }

    /// <summary>
    /// Callback: the ranking's top, and the player's rank (empty when not on it)
    /// </summary>
    public void ReadTopAllTournamentInfo(PlayerInfo playerInfo, Action<List<TopPlayerInfo>, string> callback)
    {
        var request = new ReadTopAllTournamentRequest();
        request.id = playerInfo.id;
        Send<ReadTopAllTournamentRequest, ReadTopAllTournamentResponse>(request, (response) =>
        {
            if (response == null)
            {
                callback(new List<TopPlayerInfo>(), string.Empty);
                return;
            }
            callback(response.users, RankText(response.rank));
        });
    }

    /// <summary>
    /// Callback: the lowest score on the all-time ranking, the ranking, and the player's rank
    /// </summary>
    public void AddOrUpdateTopAllTournamentUser(TopPlayerInfo topPlayerInfo, Action<int, List<TopPlayerInfo>, string> callback)
    {
        var request = new UpdateTopAllTournamentRequest();
        request.user = topPlayerInfo;
        Send<UpdateTopAllTournamentRequest, UpdateTopAllTournamentResponse>(request, (response) =>
        {
            if (response == null)
            {
                callback(0, new List<TopPlayerInfo>(), string.Empty);
                return;
            }
            callback(response.minScore, response.users, RankText(response.rank));
        });
    }

    private static string RankText(int rank)
    {
        return rank > 0 ? rank.ToString() : string.Empty;
    }

    // Each request runs on an object of its own, kept across scene loads, so that an answer still comes after the scene changes.
    private void Send<TRequest, TResponse>(TRequest request, Action<TResponse> callback) where TResponse : FirebaseTournamentResponse
    {
        if (requestHolder == null)
        {
            requestHolder = new GameObject("FirebaseTournament");
            UnityEngine.Object.DontDestroyOnLoad(requestHolder);
        }
        requestHolder.AddComponent<FirebaseTournamentCall<TRequest, TResponse>>().Send(request, callback);
    }
}
