using System.Collections.Generic;
using UnityEngine;

/// <summary>Picks the ship a boss drops as a bonus: one of the player's own ships, other than the one flying.</summary>
public class RandomBonusManager {

  private List<int> shipIds;

  /// <param name="shipIds">The ships (1 to BonusController.MAX_SHIP) the player owns.</param>
  public RandomBonusManager(List<int> shipIds)
  {
    this.shipIds = shipIds;
  }

  /// <param name="currentShip">The ship (1 to BonusController.MAX_SHIP) the player flies.</param>
  /// <returns>A random other owned ship, or ShipType.NoThing when the player owns no other.</returns>
  public ShipType GetRandomShip(int currentShip)
  {
    List<int> others = new List<int>();
    foreach (int shipId in shipIds)
    {
      if (shipId != currentShip)
      {
        others.Add(shipId);
      }
    }

    if (others.Count == 0)
    {
      return ShipType.NoThing;
    }

    return (ShipType)others[Random.Range(0, others.Count)];
  }
}
