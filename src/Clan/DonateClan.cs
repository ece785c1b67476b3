/*
 * Donates gold to the current user's clan and, on success, replaces the cached clan info with the
 * copy in the response and advances donation progress. The achievement counters and the social
 * daily quest are updated before the success callback, so handlers that read them in that callback
 * see the new values.
 */
using System;
using Clan;

public class DonateClan : ClanRequestBehaviour<Clan.DonateClanRequest, Clan.DonateClanResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    public void Request(int gold, Action<bool> result, Action<string> resultString )
    {
        this.result = result;
        this.resultString = resultString;
        DonateClanRequest _request = new DonateClanRequest();
        _request.userId = GAMESTATE.user_id;
        _request.gold = gold;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        base.OnError(error);
        result.Invoke(false);
        resultString.Invoke(error);
    }

    public override void Process(DonateClanResponse data)
    {
        if (data != null)
        {
            if (data.status == 0)
            {
                GAMESTATE.clanInfo = data.clan;
                // The clan point credit is a fixed 100 for each successful donation, whatever the
                // gold amount; donateToClan goes up by one each time.
                AchivermentManager.getClanPoint += 100;
                AchivermentManager.donateToClan++;
                Singleton<AchivermentManager>.Instance.UpdateData();
                DailyQuestManager.UpdateData(1, TypeDailyQuest.SOCIAL, 39);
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
}
