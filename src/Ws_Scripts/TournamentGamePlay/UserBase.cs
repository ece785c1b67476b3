// A player as a ranking shows them: their id, nickname and country.
public class UserBase
{
    public string id;
    public string nickname;
    public string countryCode;
}
