// The players of the PvP room being played, the local player first.
public class PVPController
{
	private PvPPlayerData[] players = new PvPPlayerData[0];

	internal void SetPlayers(PvPPlayerData[] players)
	{
		// The array is kept as given, not copied. Slot 0 must be the local player.
		this.players = players;
	}

	// The local player's data as the room has it; null before it came.
	public PvPPlayerData LocalPlayer
	{
		get
		{
			return players.Length > 0 ? players[0] : null;
		}
	}

	// The average combat power of the players whose data came; 0 while none did.
	public int AverageCP()
	{
		long total = 0;
		int count = 0;
		foreach (PvPPlayerData player in players)
		{
			if (player != null)
			{
				total += player.cp;
				count++;
			}
		}
		// Rounds down: 1000 and 1001 average to 1000. Players whose data has not come are not
		// counted.
		return count == 0 ? 0 : (int)(total / count);
	}
}
