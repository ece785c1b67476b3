/*
 * Removes a member from the clan: the current user's id goes as the acting user and kichUserId as
 * the member to remove. The outcome goes to the boolean and message callbacks that Request stores,
 * with status 0 as the only success. Nothing in the local clan state changes here.
 */
using System;
using Clan;

public class KichMember : ClanRequestBehaviour<Clan.KickMemberRequest, Clan.KickMemberResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    public void Request(string kichUserId, Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        KickMemberRequest _request = new KickMemberRequest();
        _request.userId = GAMESTATE.user_id;
        _request.kickUserId = kichUserId;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        base.OnError(error);
        result.Invoke(false);
        resultString.Invoke(error);
    }

    public override void Process(KickMemberResponse data)
    {
        if (data != null)
        {
            if (data.status == 0)
            {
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
