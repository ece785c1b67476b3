/*
 * Home-screen button handlers: StartGame loads the ChoseLevel scene, InviteFB opens a Facebook app
 * invite, and two handlers are empty.
 */
using System;
using Facebook.Unity;
using UnityEngine;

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
