using JsonFx.Json;

// A "play with me" challenge posted in chat: the bet, the poster's level and combat power, and the code of the PvP room.
public class PWMData
{
    public int bet;
    public BetType betType;
    public int level;
    public int cp;
    public int roomCode;

    // For JsonFx, which reads a received challenge.
    public PWMData()
    {
    }

    // A new challenge, with the code of a new room for its bet.
    public PWMData(int bet, BetType betType, int level, int cp)
    {
        this.bet = bet;
        this.betType = betType;
        this.level = level;
        this.cp = cp;
        this.roomCode = RoomCodeFactory.CoinToRoomCode(bet);
    }

    public string ToJson()
    {
        return JsonWriter.Serialize(this);
    }

    public static PWMData Parse(string json)
    {
        return JsonReader.Deserialize<PWMData>(json);
    }
}
