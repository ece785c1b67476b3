using System;
using UnityEngine;

// Where the running event stands, from its window as the game server gives it (event info): status 0 no event,
// 1 not started yet, 2 on, 3 ended while its awards are given; seconds counts down to the next change. The event is
// asked for when this starts (on Home), and the status follows the clock each frame.
public class TimeEvent : MonoBehaviour
{
	public static int status;

	public static int seconds;

	private static bool hasEvent;

	private static DateTime start;

	private static DateTime end;

	private static DateTime awardEnd;

	void Start()
	{
		DungRequestBehaviour.mGetInforEvent.RequestEventInfoRequest(null);
	}

	void Update()
	{
		Refresh();
	}

	// The event's window, in seconds from now (negative once past); no name: no event.
	public static void SetWindow(string nameEvent, int startIn, int endIn, int awardEndIn)
	{
		DateTime now = Singleton<TimeFromToGoogle>.Instance.Now();
		hasEvent = !string.IsNullOrEmpty(nameEvent);
		start = now.AddSeconds(startIn);
		end = now.AddSeconds(endIn);
		awardEnd = now.AddSeconds(awardEndIn);
		Refresh();
	}

	public static void Refresh()
	{
		DateTime now = Singleton<TimeFromToGoogle>.Instance.Now();
		if (!hasEvent || now >= awardEnd)
		{
			status = 0;
			seconds = 0;
		}
		else if (now < start)
		{
			status = 1;
			seconds = (int)(start - now).TotalSeconds;
		}
		else if (now < end)
		{
			status = 2;
			seconds = (int)(end - now).TotalSeconds;
		}
		else
		{
			status = 3;
			seconds = (int)(awardEnd - now).TotalSeconds;
		}
		GAMESTATE.GetEvent = status == 2;
	}
}
