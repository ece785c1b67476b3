using System.Collections.Generic;
using UnityEngine;

// A bonus dropped in a level (from "Bonus" in the "Pools" pool): a ship (type 0 to 9), a gun level (10) or the super
// power (11). It jumps out, falls, and gives itself to the player's ship it meets: another ship is taken with the gun
// level kept, the ship already flown (or any ship in a random-ship PvP match) a gun level.
public class BonusController : FallingBonus
{
	public const int MAX_SHIP = 10;
	public const int TYPE_POWER = 10;
	public const int TYPE_SUPER = 11;
	// Seconds between two drops of one type of bonus, by enemies and by a boss.
	public const float TIME_DROP_ENEMY = 5f;
	public const float TIME_DROP_BOSS = 2f;
	// The most times one ship drops in a level.
	public const int MAX_TURN_DROP_SHIP = 3;
	// Out of 100: how often a bonus is a gun level while the gun can still go up.
	public const int PERCENT_POWER = 70;

	private static readonly Dictionary<int, float> timeDrops = new Dictionary<int, float>();

	public SpriteRenderer sprBonus;
	public List<Sprite> listSprBonus;
	public int type;

	public void SetType(int type)
	{
		this.type = type;
		sprBonus.sprite = listSprBonus[type];
	}

	public void SuperPower()
	{
		SetType(TYPE_SUPER);
	}

	protected override void Give()
	{
		Player player = Player.Instance;
		PlayerController playerCtrl = PlayerController.Instance;
		if (type == TYPE_SUPER)
		{
			player.SuperPower();
		}
		else if (IsShip(type) && type != playerCtrl.typeBull && !playerCtrl.isRandomShipEnable)
		{
			playerCtrl.typeBull = type;
			player.ChangePlayer(type);
			playerCtrl.LevelBullUp(0);
		}
		else
		{
			playerCtrl.LevelBullUp(1);
		}
		if (SingletonGame<PowerController>.Instance != null)
		{
			SingletonGame<PowerController>.Instance.UpdateText();
		}
	}

	// What an enemy of a player with that ship and gun level drops: a gun level while the gun can go up (most often),
	// else one of the other ships the player owns; -1 for nothing.
	public static int GetRandomType(int typeBull, int levelBull)
	{
		ShipType ship = new RandomBonusManager(GetUnlockedShips()).GetRandomShip(typeBull + 1);
		if (levelBull < PlayerController.GetMaxLevel(typeBull) && (ship == ShipType.NoThing || Random.Range(0, 100) < PERCENT_POWER))
		{
			return TYPE_POWER;
		}
		if (ship == ShipType.NoThing)
		{
			return -1;
		}
		return (int)ship - 1;
	}

	// Whether a bonus of that type may drop now: not within a while of the last one of its type (a shorter while for a
	// boss's drops), and a ship not more than MAX_TURN_DROP_SHIP times a level. A drop that may is counted.
	public static bool IsDropBonusTimePass(int type, bool isEnemy = true)
	{
		float wait = isEnemy ? TIME_DROP_ENEMY : TIME_DROP_BOSS;
		float last;
		if (timeDrops.TryGetValue(type, out last) && Time.time >= last && Time.time < last + wait)
		{
			return false;
		}
		if (IsShip(type))
		{
			if (GAMESTATE.turnDropSpaceShip[type] >= MAX_TURN_DROP_SHIP)
			{
				return false;
			}
			GAMESTATE.turnDropSpaceShip[type]++;
		}
		timeDrops[type] = Time.time;
		return true;
	}

	public static bool IsShip(int type)
	{
		return type >= 0 && type < MAX_SHIP;
	}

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
