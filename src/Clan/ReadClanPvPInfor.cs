/*
 * Reads the current user's clan PvP info and stores the remaining turn count in
 * GAMESTATE.turnPlayClanPvP before reporting true. On an error, a nonzero status or a null
 * response, only resultString is called, so the boolean callback hears nothing on failure.
 */
using System;
using Clan;

public class ReadClanPvPInfor : ClanRequestBehaviour<Clan.ReadClanPvPInfoRequest, Clan.ReadClanPvPInfoResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    
    public void Request(string matchId, Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        ReadClanPvPInfoRequest _request = new ReadClanPvPInfoRequest();
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
     
    }
    public override void OnError(string error)
    {
       
        resultString.Invoke(error);
    }

    public override void Process(ReadClanPvPInfoResponse data)
    {
        
        if (data != null)
        {
            if (data.status == 0)
            {
                // The turn count is cached before the callback so the success handler can read it
                // from GAMESTATE.
                GAMESTATE.turnPlayClanPvP = data.remain;
                result.Invoke(true);
            }
            else
            {
                var stt = Singleton<DungRequestBehaviour>.Instance.ConverClanSttToString((ClanStt)data.status);
                resultString.Invoke(stt);
            }
        }
        else
        {
            resultString.Invoke("Error");
        }
    }
}
