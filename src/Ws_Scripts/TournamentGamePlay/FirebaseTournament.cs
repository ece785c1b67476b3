using System;
using System.Collections.Generic;
using AbiClientLib.Data;

// Reads the tournaments' config, each tournament's state and the all-time ranking from Firebase, and writes the player's place in it.
// No tournament store is reached yet: every read reports that no tournament data came.
public class FirebaseTournament
{
    public void ReadTournamentConfig(Action<TournamentConfig, List<TournamentReward>> callback)
    {
        if (callback != null)
        {
            callback(null, null);
        }
    }

    public void ReadTournamentDetail(string date, string start, Action<TournamentDetail> callback)
    {
        if (callback != null)
        {
            callback(null);
        }
    }

    public void ReadTopAllTournamentInfo(PlayerInfo playerInfo, Action<List<TopPlayerInfo>, string> callback)
    {
        if (callback != null)
        {
            callback(new List<TopPlayerInfo>(), string.Empty);
        }
    }

    /// <summary>
    /// Callback: the lowest score on the all-time ranking, the ranking, and the player's rank
    /// </summary>
    public void AddOrUpdateTopAllTournamentUser(TopPlayerInfo topPlayerInfo, Action<int, List<TopPlayerInfo>, string> callback)
    {
        if (callback != null)
        {
            callback(0, new List<TopPlayerInfo>(), string.Empty);
        }
    }
}
