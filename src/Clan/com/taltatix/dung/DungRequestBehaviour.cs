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

    public string ConverClanSttToString(ClanStt stt)
    {
        switch (stt)
        {
            case ClanStt.Success:
                return "Done";
            case ClanStt.NotInClan:
                return "You are not in a clan";
            default:
                return "Error " + (int)stt;
        }
    }
}
