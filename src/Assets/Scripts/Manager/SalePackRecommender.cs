using System;
using UnityEngine;

// Picks the sale pack to offer the player today.
public class SalePackRecommender : Singleton<SalePackRecommender>
{
	public SalePackType GetRecommendSalePack()
	{
		SalePackType[] packs = (SalePackType[])Enum.GetValues(typeof(SalePackType));
		return packs[UnityEngine.Random.Range(0, packs.Length)];
	}
}
