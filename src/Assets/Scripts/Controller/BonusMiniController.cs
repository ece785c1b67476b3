using System.Collections.Generic;
using UnityEngine;

// A drone bonus (from "BonusMini" in the "Pools" pool): it jumps out, falls, and puts its drone (type 0 to 7) beside
// the player's ship it meets.
public class BonusMiniController : FallingBonus
{
	public SpriteRenderer sprBonus;
	public List<Sprite> listSprMini;
	public int type;

	protected override void Give()
	{
		Player.Instance.ChangeMiniShip(type + 1);
	}

	public void SetType(int type)
	{
		this.type = type;
		sprBonus.sprite = listSprMini[type];
	}
}
