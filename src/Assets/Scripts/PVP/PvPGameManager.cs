// The local player's PvP data for the match being played, and the reset of the PvP-only settings on leaving PvP.
public static class PvPGameManager
{
	public static PvPPlayerData playerData;

	// Puts back what a PvP match changed: the player's skins after a full-skill (super league) match, the player's
	// own ship after a random-ship match, and the usual PvP mode after the Arena.
	public static void CheckResetPVPMode()
	{
		if (ItemManager.isPvpFullSkill)
		{
			ItemManager.isPvpFullSkill = false;
			ItemManager.EnableSkinSuperLeague();
		}
		ItemManager.CheckResetPVPRandomShip();
		// Always back to Normal, even when the match was not in the Arena.
		ItemManager.pvpMode = PvPMode.Normal;
	}
}
