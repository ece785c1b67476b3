// The crystals in the first gem pack: the first price's and the new price's.
public static class StartGameManager
{
	public static int itemCrystalFirst = 60;

	public static int itemCrystalFirstNew = 150;
}
