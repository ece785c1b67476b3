// Levels the shop's packs raise the player's cards to at least.
public static class SpaceShipData
{
	public const int resetCardPre = 2;
}
