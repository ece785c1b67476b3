using UnityEngine;

// The player's subscriptions; showSubscription is the one the home gift strip offers (NONE for none).
public class SubscriptionManager : Singleton<SubscriptionManager>
{
	public static SubType showSubscription;

	// Offers the first subscription the player does not hold.
	void Awake()
	{
		showSubscription = PlayerPrefs.GetInt("Golden_Subscription", 0) == 0 ? SubType.GOLD
			: PlayerPrefs.GetInt("Crystal_Subcription", 0) == 0 ? SubType.CRYSTAL
			: PlayerPrefs.GetInt("Legendary_Subscription", 0) == 0 ? SubType.LEGENDARY : SubType.NONE;
	}

	// A bought subscription: it runs from now, its days counted from 0 (the pref keys the cloud save keeps).
	public void GetSubscription(SubscriptionState state)
	{
		string name = state == SubscriptionState.GoldenSubscription ? "Golden" : state == SubscriptionState.CrystalSubcription ? "Crystal" : "Legendary";
		PlayerPrefs.SetInt(state == SubscriptionState.CrystalSubcription ? "Crystal_Subcription" : name + "_Subscription", 1);
		PlayerPrefs.SetInt("TotalDayIn" + name + "Subscription", 0);
		PlayerPrefs.SetString(state.ToString(), TimeFromToGoogle.Instance.UtcNow().ToBinary().ToString());
		showSubscription = SubType.NONE;
	}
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
