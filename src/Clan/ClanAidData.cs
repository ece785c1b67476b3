using JsonFx.Json;

// A clan aid request as it travels in a clan chat message (MessageCmd.ClanAid), as JSON.
public class ClanAidData
{
    public string aidId;
    public string userId;
    public string name;
    public int clanId;
    public Clan.ClanAidType type;
    public long time;

    /// <summary>
    /// The field names are what chat messages carry; renaming one breaks Parse of messages written
    /// before.
    /// </summary>
    public string ToJson()
    {
        return JsonWriter.Serialize(this);
    }

    public static ClanAidData Parse(string json)
    {
        return JsonReader.Deserialize<ClanAidData>(json);
    }
}
