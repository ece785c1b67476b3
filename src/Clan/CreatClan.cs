/*
 * Creates a clan from the given ClanInfo under the current user's id and name. On success it
 * charges the creation cost locally and counts a social daily quest. Request works out the crystal
 * cost and keeps it in a field until Process applies it.
 */
using System;
using Clan;

public class CreatClan : ClanRequestBehaviour<Clan.CreateClanRequest, Clan.CreateClanResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    private int crystalCreat=10;
    public void Request(ClanInfo clan, Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        CreateClanRequest _request = new CreateClanRequest();
        // The cost resets to its base on every call, so a VIP surcharge from an earlier request
        // does not carry over; avatarVip of 1 makes it 20, and any other value leaves it at 10.
        crystalCreat = 10;
        if (clan.avatarVip == 1)
        {
            crystalCreat += 10;
        }
        _request.clan = clan;
        _request.userId = GAMESTATE.user_id;
        _request.name = GAMESTATE.name;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        base.OnError(error);
        result.Invoke(false);
        resultString.Invoke(error);
    }

    public override void Process(CreateClanResponse data)
    {
        if (data != null)
        {
            if (data.status == 0)
            {
                DailyQuestManager.UpdateData(1, TypeDailyQuest.SOCIAL, 38);
                result.Invoke(true);
                // Gold and crystals are deducted only after status 0 and after the success
                // callback has run; the gold amount is fixed, while crystals use the value worked
                // out in Request.
                Singleton<GoldInapp>.Instance.UpdateGold(-100000, SpendGold.CreateClan);
                Singleton<GoldInapp>.Instance.UpdateCrystal(-crystalCreat, SpendCrystal.CreateClan);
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
