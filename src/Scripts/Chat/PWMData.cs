using JsonFx.Json;

// A "play with me" challenge posted in chat: the bet, the poster's level and combat power, and the code of the PvP room.
public class PWMData
{
    public int bet;
    public BetType betType;
    public int level;
    public int cp;
    public int roomCode;

    public string ToJson()
    {
        return JsonWriter.Serialize(this);
    }
}
