// A player of the running tournament: their best wave and the match time it took.
public class PlayerInfo : UserBase
{
    public string userId;
    public int wave;
    public string maTime;

    public PlayerInfo()
    {
    }

    public PlayerInfo(string id, string userId, string nickname, int wave, string maTime)
    {
        this.id = id;
        this.userId = userId;
        this.nickname = nickname;
        this.wave = wave;
        this.maTime = maTime;
    }
}
