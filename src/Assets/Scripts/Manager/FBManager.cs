using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

// Facebook and AppsFlyer: the player's sign-in state and the events the game reports to them.
public class FBManager : SingletonGame<FBManager>
{
	public bool isLogin
	{
		get
		{
			return FB.IsLoggedIn;
		}
	}

	public void PutEventFB(string eventName, float value, Dictionary<string, object> parameters = null)
	{
		Debug.Log("Facebook event: " + eventName + "=" + value + (parameters == null ? string.Empty : " " + string.Join(", ", parameters)));
	}

	public void AppsFlyerTrackEvent(string eventName)
	{
		Debug.Log("AppsFlyer event: " + eventName);
	}

	public void PushPurchaseEventFB(float price, string currency, string purchaseId, string description)
	{
		Debug.Log("Facebook purchase: " + price + " " + currency + " " + purchaseId + " " + description);
	}

	// Invites friends to the PvP room with the given password and bet.
	public void shareMessage(int password, int bet)
	{
		FB.Mobile.AppInvite(new System.Uri("https://fb.me/" + FB.AppId + "?room=" + password + "&bet=" + bet));
	}
}
