/*
 * Contributes clan points from a given supply source and, once the server accepts, credits the
 * same amount to achievement and daily quest progress. Request copies the point value into two
 * fields because Process needs it after the reply arrives.
 */
using System;
using Clan;

public class ContributeClanPoint : ClanRequestBehaviour<Clan.ContributeClanPointRequest, Clan.ContributeClanPointResponse>
{
    private Action<bool> result;
    private Action<string> resultString;

    private int pointDaily = 0;
    private int pointAchivement = 0;
    public void Request(ClanPointSupply supply , int point,Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        ContributeClanPointRequest _request = new ContributeClanPointRequest();
        _request.userId = GAMESTATE.user_id;
        _request.point = point;
        _request.supply = supply;
        // Both fields hold the same number: contributing 30 points adds 30 to the achievement
        // counter and passes 30 to the daily quest update.
        pointDaily = point;
        pointAchivement = point;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        base.OnError(error);
        result.Invoke(false);
        resultString.Invoke(error);
    }

    public override void Process(ContributeClanPointResponse data)
    {
        if (data != null)
        {
            if (data.status == 0)
            {
                // Local progress changes only on status 0, so a rejected or failed contribution
                // never counts toward achievements or quests.
                AchivermentManager.getClanPoint += pointAchivement;
                Singleton<AchivermentManager>.Instance.UpdateData();
                DailyQuestManager.UpdateData(pointDaily, TypeDailyQuest.BOSS, 13);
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
