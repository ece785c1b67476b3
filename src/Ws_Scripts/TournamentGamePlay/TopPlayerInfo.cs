// A player of the all-time tournament ranking, with the score summed over the tournaments they won a place in.
public class TopPlayerInfo : UserBase
{
    public string userId;
    public int score;

    public TopPlayerInfo(string id, string nickname, string userId, string countryCode)
    {
        this.id = id;
        this.nickname = nickname;
        this.userId = userId;
        this.countryCode = countryCode;
    }
}
