/*
 * Posts one leaderboard request with the player's key from GAMESTATE.Us and a size of TOP_SIZE,
 * then stores the list and rank through Keep, which the country subclass overrides to fill its own
 * static fields. On success result gets true and resultString is not called; on failure result
 * gets false and resultString the error text.
 */
using System;
using System.Collections.Generic;
using AbiClientLib.Data;
using AbiClientLib.Request;

// Reads the leaderboard's top 30 from the game server and keeps it, with the player's rank, for the leaderboard screen.
public class TestQueryLeaderboard : RequestBehaviour<ReadLeaderBoardRequest, ReadLeaderBoardResponse>
{
    public const int TOP_SIZE = 30;

    public static List<User> listUserGlobal = new List<User>();
    /// <summary>
    /// Stays at this value until a successful read; a rank of 0 or less also becomes this.
    /// </summary>
    public static string rankGlobal = "--";

    protected Action<bool> result;
    protected Action<string> resultString;

    public void RequestLeaderBoardGlobal(Action<bool> result, Action<string> resultString)
    {
        // An empty country code asks for the global board.
        RequestLeaderBoard(string.Empty, result, resultString);
    }

    protected void RequestLeaderBoard(string countryCode, Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        ReadLeaderBoardRequest request = new ReadLeaderBoardRequest();
        request.userId = GAMESTATE.Us.k;
        request.countryCode = countryCode;
        request.size = TOP_SIZE;
        PostRequest(request);
    }

    public override void OnError(string error)
    {
        base.OnError(error);
        result.Invoke(false);
        resultString.Invoke(error);
    }

    public override void Process(ReadLeaderBoardResponse data)
    {
        if (data != null && data.status == 0)
        {
            // A missing user list is kept as an empty one; rank 12 becomes "12", rank 0 becomes
            // "--".
            Keep(data.users ?? new List<User>(), data.rank > 0 ? data.rank.ToString() : "--");
            result.Invoke(true);
        }
        else
        {
            // A non-zero status or null reply reports the fixed text "Error", not a message from
            // the server.
            result.Invoke(false);
            resultString.Invoke("Error");
        }
    }

    protected virtual void Keep(List<User> users, string rank)
    {
        listUserGlobal = users;
        rankGlobal = rank;
    }
}
