// The prefs keys that hold whether a spaceship is owned: the old plain key, and the new one kept through DecodeData.
public static class UpgradeWP
{
	public static string GetSpaceShipPrefs(int index)
	{
		return "Spaceship" + index;
	}

	public static string GetSpaceShipPrefsNew(int index)
	{
		return "SpaceshipNew" + index;
	}
}
