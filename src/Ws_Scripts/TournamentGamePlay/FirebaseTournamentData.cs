using System.Collections.Generic;
using AbiClientLib.Data;

// The requests FirebaseTournament sends to the tournaments' store and its answers (status 0 when done).
public class FirebaseTournamentResponse
{
    public int status;
}

public class ReadTournamentConfigRequest
{
    public int league;
}

// The day's tournaments and each rank's prizes, with the store's time ("yyyy-MM-dd HH:mm:ss").
public class ReadTournamentConfigResponse : FirebaseTournamentResponse
{
    public string serverTime;
    public TournamentConfig config;
    public List<TournamentReward> rewards;
}

public class ReadTournamentDetailRequest
{
    public int league;
    public string date;
    public string start;
}

public class ReadTournamentDetailResponse : FirebaseTournamentResponse
{
    public TournamentDetail detail;
}

public class ReadTopAllTournamentRequest
{
    public string id;
}

// The all-time ranking's top and the asker's place in it (0 = not on it).
public class ReadTopAllTournamentResponse : FirebaseTournamentResponse
{
    public List<TopPlayerInfo> users;
    public int rank;
}

public class UpdateTopAllTournamentRequest
{
    public TopPlayerInfo user;
}

// The ranking after the player's total score is written, with its lowest score.
public class UpdateTopAllTournamentResponse : ReadTopAllTournamentResponse
{
    public int minScore;
}
