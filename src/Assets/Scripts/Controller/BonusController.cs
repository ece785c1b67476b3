using System.Collections.Generic;
using UnityEngine;

// A bonus dropped in a level.
public class BonusController : MonoBehaviour
{
	public const int MAX_SHIP = 10;

	// The ships (1 to MAX_SHIP) the player owns.
	public static List<int> GetUnlockedShips()
	{
		List<int> ships = new List<int>();
		for (int ship = 1; ship <= MAX_SHIP; ship++)
		{
			if (DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(ship), 0) == 1)
			{
				ships.Add(ship);
			}
		}
		return ships;
	}
}
