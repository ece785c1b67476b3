namespace BraroTo.Data
{
	// A player's place in the PvP arena: id, nickname and country (UserBase), and their arena wins.
	public class PvPArenaRecord : UserBase
	{
		/// <summary>
		/// Arena wins as the server's top list gives them.
		/// </summary>
		public int win;
	}
}
