/*
 * Starts Firebase Cloud Messaging. Start checks the Firebase dependencies and, if they are not
 * available, asks Firebase to fix them and checks again when that task finishes. Once they are
 * available, isInit is set and ReciveMessage subscribes the message and token handlers, but only
 * when the stored level is at least 3.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.Messaging;
using UnityEngine;

public class Notification : Singleton<Notification>
{
	public bool isInit;

	private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

	private void Start()
	{
		this.dependencyStatus = FirebaseApp.CheckDependencies();
		if (this.dependencyStatus != DependencyStatus.Available)
		{
			// The continuation sets isInit and subscribes only if the second dependency check
			// passes; otherwise it logs the status as an error.
			FirebaseApp.FixDependenciesAsync().ContinueWith(delegate(Task task)
			{
				this.dependencyStatus = FirebaseApp.CheckDependencies();
				if (this.dependencyStatus == DependencyStatus.Available)
				{
					this.isInit = true;
					this.ReciveMessage();
				}
				else
				{
					Debug.LogError("Could not resolve all Firebase dependencies: " + this.dependencyStatus);
				}
			});
		}
		else
		{
			this.isInit = true;
			this.ReciveMessage();
		}
	}

	public void ReciveMessage()
	{
		if (this.isInit && DecodeData.Get(GAMESTATE.LEVEL, 1) >= 3)
		{
			FirebaseMessaging.MessageReceived += this.OnMessageReceived;
			FirebaseMessaging.TokenReceived += this.OnTokenReceived;
		}
	}

	public virtual void NonAction(object sender, MessageReceivedEventArgs e)
	{
	}

	public virtual void OnMessageReceived(object sender, MessageReceivedEventArgs e)
	{
		FirebaseNotification notification = e.Message.Notification;
		if (notification != null)
		{
		}
		// Data pairs are walked only when the message has a non-empty sender and at least one data
		// entry.
		if (e.Message.From.Length > 0 && e.Message.Data.Count > 0)
		{
			foreach (KeyValuePair<string, string> keyValuePair in e.Message.Data)
			{
			}
		}
	}

	public virtual void OnTokenReceived(object sender, TokenReceivedEventArgs token)
	{
	}
}
