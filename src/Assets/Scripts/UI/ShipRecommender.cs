using UnityEngine;

// Picks the ship to recommend at the end of a campaign level: the ship meant for that level (one step stronger on
// hard and crazy), when the player does not have it yet, did not just fly it as the support ship, and needed help
// (lost, or won on hard or crazy).
public class ShipRecommender : TSingleton<ShipRecommender>
{
    // The first level each ship is meant for; ships 1 to 3 are there from the start.
    static readonly int[] levelForShip = { 0, 0, 0, 9, 15, 25, 35, 50, 65, 80 };

    public ShipType GetRecommendShip(int level, GameMode mode, int startShip, bool isWin)
    {
        if (isWin && mode == GameMode.Medium)
        {
            return ShipType.NoThing;
        }
        int ship = 1;
        for (int i = 0; i < levelForShip.Length; i++)
        {
            if (level >= levelForShip[i])
            {
                ship = i + 1;
            }
        }
        if (mode != GameMode.Medium)
        {
            ship = Mathf.Min(ship + 1, levelForShip.Length);
        }
        if (ship <= 3 || DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(ship), 0) == 1 || startShip + 1 == ship)
        {
            return ShipType.NoThing;
        }
        return (ShipType)ship;
    }
}
