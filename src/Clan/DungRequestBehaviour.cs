/*
 * Each static property fetches its request component through GetRequest, so every request type
 * lives as one component on the singleton's object, created on first use and reused afterwards.
 * Because the same component is reused, callbacks it stores on one Request call are replaced by
 * the next call on that type. ConverClanSttToString turns clan statuses into the messages that
 * AskClanAid and GetClanAidInfo pass to their callers. ConvertToClanAidData shapes a stored aid
 * request for the clan chat and needs GAMESTATE.clanInfo to be set.
 */
using Clan;
using UnityEngine;

// The game's requests to its server, a component each on this object (made on first use).
public class DungRequestBehaviour : Singleton<DungRequestBehaviour>
{
    public static CheckVersionUpdate mCheckVersionUpdate
    {
        get { return Instance.GetRequest<CheckVersionUpdate>(); }
    }

    public static JoinBossWorld mJoinBossWorld
    {
        get { return Instance.GetRequest<JoinBossWorld>(); }
    }

    public static LoadChannelHisTory mLoadChannelHisTory
    {
        get { return Instance.GetRequest<LoadChannelHisTory>(); }
    }

    public static GetInforEvent mGetInforEvent
    {
        get { return Instance.GetRequest<GetInforEvent>(); }
    }

    public static GetAwardEvent mGetAwardEvent
    {
        get { return Instance.GetRequest<GetAwardEvent>(); }
    }

    public static PushEvent mPushEvent
    {
        get { return Instance.GetRequest<PushEvent>(); }
    }

    public static GetTopEvent mGetTopEvent
    {
        get { return Instance.GetRequest<GetTopEvent>(); }
    }

    public static PushEndless mPushEndless
    {
        get { return Instance.GetRequest<PushEndless>(); }
    }

    /// <summary>
    /// GetComponent finds a component already added by an earlier call, and AddComponent runs only
    /// when none is there, so each type is added at most once on this object.
    /// </summary>
    private T GetRequest<T>() where T : MonoBehaviour
    {
        T request = GetComponent<T>();
        if (request == null)
        {
            request = gameObject.AddComponent<T>();
        }
        return request;
    }

    // The sum of the parts (a clan boss's health is kept in parts).
    public long SumLongArray(long[] values)
    {
        // An empty array gives 0, and a null array throws when the foreach starts. The parts are
        // added as long, so several large parts stay exact where an int sum would wrap.
        long sum = 0;
        foreach (long value in values)
        {
            sum += value;
        }
        return sum;
    }

    // Opens the clan screen.
    public void InitClan()
    {
        WaitScene.Instance.LoadScene("Clan");
    }

    // Gives the player's clan points from a quest or a PvP match to their clan.
    public void ContributeClanPoint(ClanPointSupply supply, int point)
    {
        // The request component is fetched directly, not through a static property. A false result
        // and an error are only logged, and the points are not sent again.
        GetRequest<ContributeClanPoint>().Request(supply, point, (result) =>
        {
            if (result)
            {
                Debug.Log("Contributed " + point + " clan points from " + supply);
            }
        }, (error) =>
        {
            Debug.Log("Contribute clan point " + supply + " " + point + ": " + error);
        });
    }

    // The clan screen's requests to the clan server.
    public static CreatClan mCreatClan
    {
        get { return Instance.GetRequest<CreatClan>(); }
    }

    public static ReadClanInfor mReadClanInfor
    {
        get { return Instance.GetRequest<ReadClanInfor>(); }
    }

    public static ReadFullClanInfor mReadFullClanInfor
    {
        get { return Instance.GetRequest<ReadFullClanInfor>(); }
    }

    public static EditClan mEditClan
    {
        get { return Instance.GetRequest<EditClan>(); }
    }

    public static ExpandClan mExpandClan
    {
        get { return Instance.GetRequest<ExpandClan>(); }
    }

    public static DeleteClan mDeleteClan
    {
        get { return Instance.GetRequest<DeleteClan>(); }
    }

    public static LeaveClan mLeaveClan
    {
        get { return Instance.GetRequest<LeaveClan>(); }
    }

    public static KichMember mKichMember
    {
        get { return Instance.GetRequest<KichMember>(); }
    }

    public static FetchRandomClan mFetchRandomClan
    {
        get { return Instance.GetRequest<FetchRandomClan>(); }
    }

    public static FetchJoinClan mFetchJoinClan
    {
        get { return Instance.GetRequest<FetchJoinClan>(); }
    }

    public static FethSentJoinClan mFethSentJoinClan
    {
        get { return Instance.GetRequest<FethSentJoinClan>(); }
    }

    public static DonateClan mDonateClan
    {
        get { return Instance.GetRequest<DonateClan>(); }
    }

    public static ConsumeClanGold mConsumeClanGold
    {
        get { return Instance.GetRequest<ConsumeClanGold>(); }
    }

    public static AskClanAid mAskClanAid
    {
        get { return Instance.GetRequest<AskClanAid>(); }
    }

    public static GetClanAidInfo mGetClanAidInfo
    {
        get { return Instance.GetRequest<GetClanAidInfo>(); }
    }

    /// <summary>
    /// Status 1 (Error) has no case of its own and falls to the default. An int outside the enum
    /// also lands there, so a status of 999 is shown as "Error 999".
    /// </summary>
    public string ConverClanSttToString(ClanStt stt)
    {
        switch (stt)
        {
            case ClanStt.Success:
                return "Done";
            case ClanStt.NotInClan:
                return "You are not in a clan";
            case ClanStt.AlreadyInClan:
                return "You are already in a clan";
            case ClanStt.ClanNotFound:
                return "This clan no longer exists";
            case ClanStt.ClanNameExisted:
                return "This clan name is taken";
            case ClanStt.NotLeader:
                return "Only the clan leader can do this";
            case ClanStt.MemberNotFound:
                return "This player is not in your clan";
            case ClanStt.LeaderCannotLeave:
                return "The leader cannot leave the clan";
            case ClanStt.ClanFull:
                return "The clan is full";
            case ClanStt.NotEnoughClanGold:
                return "Not enough clan gold";
            case ClanStt.AidNotReady:
                return "You cannot ask for aid yet";
            case ClanStt.MaxClanSize:
                return "The clan cannot grow any more";
            case ClanStt.RequestNotFound:
                return "This request no longer exists";
            default:
                return "Error " + (int)stt;
        }
    }

    // The aid request as the clan chat carries it.
    public ClanAidData ConvertToClanAidData(ClanAid aid)
    {
        // ClanAid carries no clan id, so clanId is taken from the player's own GAMESTATE.clanInfo,
        // which must not be null here. The other fields are copied one by one.
        ClanAidData data = new ClanAidData();
        data.aidId = aid.aidId;
        data.userId = aid.userId;
        data.name = aid.name;
        data.clanId = GAMESTATE.clanInfo.clanId;
        data.type = aid.type;
        data.time = aid.time;
        return data;
    }
}
