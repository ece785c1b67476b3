// A player on the endless leaderboard, as the game server gives them: their Facebook id and name, the highest wave
// they reached, the seconds their run took to get there, and their country (its code names the flag).
public class UserEndless
{
	/// <summary>
	/// Each string starts empty, not null, until the answer sets it.
	/// </summary>
	public string id = string.Empty;

	public string name = string.Empty;

	public int hightWave;

	public int Second;

	public string idCountry = string.Empty;
}
