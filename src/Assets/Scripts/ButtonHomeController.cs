using System;
using ABIPlugins;
using Facebook.Unity;
using UnityEngine;
using DarkTonic.MasterAudio;
using Sound;
using Stage;

public class ButtonHomeController : MonoBehaviour
{
	public void StartGame ()
	{
		WaitScene.Instance.LoadScene ("ChoseLevel");
	}

	public void Setting ()
	{
	}

	public void LeaderBoard ()
	{
	}

	public void InviteFB ()
	{
		FB.Mobile.AppInvite (new Uri ("https://fb.me/" + FB.AppId));
	}
}
