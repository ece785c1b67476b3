/*
 * Loads the current user's clan state from the server and copies it into the shared GAMESTATE
 * fields that other clan code reads. It also saves the clan's name, ids and avatars to
 * PlayerPrefs. A NotInClan status counts as success with empty clan and member objects, so callers
 * get true either way and read GAMESTATE to tell which case applies.
 */
using System;
using Clan;
using UnityEngine;

public class ReadClanInfor : ClanRequestBehaviour<Clan.ReadClanInfoRequest, Clan.ReadClanInfoResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    public void Request(Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        ReadClanInfoRequest _request = new ReadClanInfoRequest();
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        base.OnError(error);
        result.Invoke(false);
        resultString.Invoke(error);
    }

    public override void Process(ReadClanInfoResponse data)
    {
        if (data != null)
        {
            if (data.status == 0)
            {
                Debug.Log("2321321 Join Clan");
                GAMESTATE.memberInfo = data.member;
                GAMESTATE.clanInfo = data.clan;
                GAMESTATE.idLeader = data.leaderUserId;
                GAMESTATE.nameLeader = data.leaderName;
                GAMESTATE.rankClan = data.clanRank;
                GAMESTATE.expandCost = data.expandCost;
                GAMESTATE.clanPvPMatch = data.clanPvPMatch;
                // The PlayerPrefs keys are written only when a clan object came back; a success
                // without one still replaces the GAMESTATE fields but leaves the saved values as
                // they were.
                if (data!=null && data.clan!=null)
                {
                    PlayerPrefs.SetString("ClanName",data.clan.name);
                    PlayerPrefs.SetString("clanId",ConvertClanId(data.clan.clanId));
                    PlayerPrefs.SetInt("IdClan", data.clan.clanId);
                    PlayerPrefs.SetInt("ClanAvatar", data.clan.avatar);
                    PlayerPrefs.SetInt("ClanAvatarVip", data.clan.avatarVip);
                }
                result.Invoke(true);
            }
            else if (data.status == (int)ClanStt.NotInClan)
            {
                // Empty ClanInfo and MemberInfo replace the old values so earlier clan data is not
                // kept; result is still true because being in no clan is a valid answer.
                Debug.Log("2321321 Not Join Clan");
                GAMESTATE.clanInfo = new ClanInfo();
                GAMESTATE.memberInfo = new MemberInfo();
                result.Invoke(true);
            }
            else
            {
                var stt = Singleton<DungRequestBehaviour>.Instance.ConverClanSttToString((ClanStt)data.status);
                result.Invoke(false);
                resultString.Invoke(stt);
            }
        }
        else
        {
            result.Invoke(false);
            resultString.Invoke("Error");
        }
    }
    
    /// <summary>
    /// Pads the decimal id on the right with X up to 10 characters, so 1234 becomes "1234XXXXXX";
    /// ids of 10 or more characters come back unchanged because the loop count is zero or negative.
    /// </summary>
    public string ConvertClanId(int clanId)
    {
        string ID = clanId.ToString();
        int length = 10 - ID.Length;
        string paddedId = ID;
        for (int i = 0; i < length; i++)
        {
            paddedId += "X";
        }
        return paddedId;
    }
}
