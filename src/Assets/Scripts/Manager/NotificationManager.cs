using System;

// Schedules the local notifications that call the player back.
public class NotificationManager : Singleton<NotificationManager>
{
	public void PushNotification()
	{
		LocalNotification.SendNotification(1, TimeSpan.FromHours(24), "Space Shooter", "Your daily gift is waiting!");
	}
}
