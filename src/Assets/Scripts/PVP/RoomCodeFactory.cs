using UnityEngine;

// The code of a private PvP room: the bet followed by three random digits, so that a friend's code tells the bet too.
public static class RoomCodeFactory
{
	public static int CoinToRoomCode(int coin)
	{
		// Random.Range's upper bound is exclusive, so coin 50 gives 50100 to 50999; a coin above
		// 2147482 overflows int.
		return coin * 1000 + Random.Range(100, 1000);
	}
}
