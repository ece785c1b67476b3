using UnityEngine;

// The player's subscriptions; showSubscription is the one the home gift strip offers (NONE for none).
public class SubscriptionManager : Singleton<SubscriptionManager>
{
	public static SubType showSubscription;
}

public enum SubType
{
	NONE,
	GOLD,
	CRYSTAL,
	LEGENDARY
}

public enum SubscriptionState
{
	GoldenSubscription,
	CrystalSubcription,
	LegendarySubscription
}
