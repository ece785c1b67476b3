using UnityEngine;

// The player's combat power (CP), from what the player owns and has upgraded: each owned ship by its rank (ship 1
// the weakest, ship 10 the strongest) with its power-up and limit levels, each owned drone by its rank with its power
// level, and each card level. The PvP leagues split the players by CP at thresholds the cross-ads config may give.
public class CombatPowerManager
{
	public const int MAX_SHIP = 10;
	public const int SHIP_CP = 2000;
	public const int SHIP_POWER_UP_CP = 200;
	public const int SHIP_LIMIT_POWER_CP = 500;
	public const int DRONE_CP = 1500;
	public const int DRONE_POWER_CP = 300;
	public const int CARD_LEVEL_CP = 2000;

	// The CP from which the leagues 2 to 5 start, when the config gives none.
	public static readonly float[] DEFAULT_PVP_RANGES = new float[] { 30000f, 60000f, 100000f, 150000f };

	private static readonly string[] CARDS = new string[]
	{
		GAMESTATE.CARD_SHEILD_TIME, GAMESTATE.CARD_SUPER_TIME, GAMESTATE.CARD_DAMAGE, GAMESTATE.CARD_POWER, GAMESTATE.CARD_SLOW_BULLET,
		GAMESTATE.CARD_SLOW_ENEMY, GAMESTATE.CARD_BOMB_DAME, GAMESTATE.CARD_DRONE_TIME, GAMESTATE.CARD_QUEST_DROP, GAMESTATE.CARD_LUCKY_SHIP
	};

	public int CalculateTotalCP()
	{
		int cp = 0;
		for (int ship = 1; ship <= MAX_SHIP; ship++)
		{
			if (DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(ship), 0) == 1)
			{
				int powerUp = DecodeData.Get(GAMESTATE.POWER_UP_SHIP + ship, 0);
				int limitPower = DecodeData.Get(GAMESTATE.LIMIT_POWER + ship, 0);
				// A higher ship weighs more: ship 3 with power-up 2 and limit 1 adds 3 * (2000 +
				// 400 + 500) = 8700.
				cp += ship * (SHIP_CP + SHIP_POWER_UP_CP * powerUp + SHIP_LIMIT_POWER_CP * limitPower);
			}
		}
		for (int drone = 1; drone <= SyncDataUtil.MAX_DRONE; drone++)
		{
			if (DecodeData.Get(GAMESTATE.MINI_SHIP + drone, 0) == 1)
			{
				// Drone 2 with power level 1 adds 2 * (1500 + 300) = 3600.
				cp += drone * (DRONE_CP + DRONE_POWER_CP * DecodeData.Get(GAMESTATE.POWER_MINI_SHIP + drone, 0));
			}
		}
		foreach (string card in CARDS)
		{
			// A card at level 3 adds 6000; a card never set counts 0.
			cp += CARD_LEVEL_CP * DecodeData.Get(card, 0);
		}
		return cp;
	}

	// The league (CPRange 1 to 5) of that CP: one more for each threshold it reaches.
	public int GetPvPRangeByCombat(int cp, float[] cpRanges)
	{
		int range = (int)CPRange.Range_1;
		foreach (float threshold in Thresholds(cpRanges))
		{
			if (cp >= threshold)
			{
				range++;
			}
		}
		// Capped so a config with more than four thresholds cannot pass the top league. With the
		// defaults, 65000 reaches 30000 and 60000: Range_3.
		return Mathf.Min(range, (int)CPRange.Range_5);
	}

	// The CP a league takes: from (inclusive) and to (exclusive; int.MaxValue for the top league).
	public int[] GetDevideCPRange(float[] cpRanges, int range)
	{
		float[] thresholds = Thresholds(cpRanges);
		// A range outside 1 to thresholds + 1 is clamped to the nearest. With the defaults, range
		// 3 gives 60000 to 100000, and range 1 gives 0 to 30000.
		int index = Mathf.Clamp(range, 1, thresholds.Length + 1) - 1;
		int from = index == 0 ? 0 : (int)thresholds[index - 1];
		int to = index < thresholds.Length ? (int)thresholds[index] : int.MaxValue;
		return new int[] { from, to };
	}

	private static float[] Thresholds(float[] cpRanges)
	{
		// A null or empty config falls back to the defaults. The thresholds are taken as rising;
		// they are not sorted here.
		return cpRanges != null && cpRanges.Length > 0 ? cpRanges : DEFAULT_PVP_RANGES;
	}
}
