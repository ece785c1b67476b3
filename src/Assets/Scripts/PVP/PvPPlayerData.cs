// What a PvP player shows the others in the room and in the match: who it is, its strength and record, its ship,
// and how far it got.
public class PvPPlayerData
{
	public string id;
	public string name;
	public int cp;
	public int pvpPoint;
	/// <summary>
	/// Set on death. CheckMatchResult counts a player with no data as defeated too.
	/// </summary>
	public bool isDefeat;
	// The player asked for the same match again, after it ended.
	public bool isReplay;
	public int winPercent;
	public string countryCode;
	public int wave;
	public int waveTime;
	public int vip;
	public int life;
	public int ownedShip;
	public int shipSkill;
	public int[] unlockedShips;
	public int[] unlockedSkins;
	public string chatSenderID;
	public int arenaWin;
	public int arenaRemainHeart;
}
