/*
 * Posts one ClanPvPHistory record for the server to store, with no user id attached, and does
 * nothing with the reply or with errors, so callers get no confirmation either way.
 */
using Clan;

public class StoreClanPvPHistory : ClanRequestBehaviour<Clan.StoreClanPvPHistoryRequest, Clan.StoreClanPvPHistoryResponse>
{
    public void Request(ClanPvPHistory data)
    {
        StoreClanPvPHistoryRequest _request = new StoreClanPvPHistoryRequest();
        _request.data = data;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
    }

    public override void Process(StoreClanPvPHistoryResponse data)
    {
        if (data != null)
        {
            if (data.status == 0)
            {
                
            }
            else
            {
            }
        }
        else
        {
        }
    }
}
