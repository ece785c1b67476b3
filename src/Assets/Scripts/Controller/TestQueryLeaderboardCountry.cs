using System;
using System.Collections.Generic;

// Reads the top 30 of the player's country from the game server and keeps it, with the player's rank there.
public class TestQueryLeaderboardCountry : TestQueryLeaderboard
{
    public static List<User> listUserCountry = new List<User>();
    public static string rankCountry = "--";

    public void RequestLeaderBoardCountry(Action<bool> result, Action<string> resultString)
    {
        // The player's country code narrows the same request to that country's board.
        RequestLeaderBoard(FlagManager.Instance.GetMyContryCode(), result, resultString);
    }

    /// <summary>
    /// Writes only the country statics and leaves the global board's results as they were.
    /// </summary>
    protected override void Keep(List<User> users, string rank)
    {
        listUserCountry = users;
        rankCountry = rank;
    }
}
