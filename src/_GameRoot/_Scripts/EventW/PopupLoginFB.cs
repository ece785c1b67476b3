using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

// Asks the player to sign in with Facebook, which the event needs; signed in, their Facebook id is who the game server
// knows them as.
public class PopupLoginFB : SingletonPopup<PopupLoginFB>
{
	public void ClickLogin()
	{
		FB.LogInWithReadPermissions(new List<string> { "public_profile" }, (ILoginResult result) =>
		{
			if (FB.IsLoggedIn)
			{
				PlayerPrefs.SetString("currentID", result.AccessToken.UserId);
				GAMESTATE.user_id = result.AccessToken.UserId;
				GAMESTATE.name = PlayerPrefs.GetString("NameUser", string.Empty);
				Hide();
			}
		});
	}
}
