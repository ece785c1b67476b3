/*
 * Asks the server to spend clan gold and, on success, subtracts the same amount from the locally
 * cached member info so the shown value matches without a new read. Request keeps the price in a
 * field because Process needs it after the reply comes back.
 */
using System;
using Clan;

public class ConsumeClanGold : ClanRequestBehaviour<Clan.ConsumeClanGoldRequest, Clan.ConsumeClanGoldResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    private int comsumeMyClanGold;
    public void Request(int price,Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        comsumeMyClanGold = price;
        ConsumeClanGoldRequest _request = new ConsumeClanGoldRequest();
        _request.price = price;
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        base.OnError(error);
        resultString.Invoke(error);
        result.Invoke(false);
    }

    public override void Process(ConsumeClanGoldResponse data)
    {
        if (data != null)
        {
            if (data.status == 0)
            {
                // Example: with a price of 50 and cached gold of 200, the cached value becomes
                // 150, but only after status 0; a failure leaves it unchanged.
                GAMESTATE.memberInfo.gold -= comsumeMyClanGold;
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
