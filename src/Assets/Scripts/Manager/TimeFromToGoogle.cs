using System;

// The time the game trusts for its daily resets and sales.
public class TimeFromToGoogle : Singleton<TimeFromToGoogle>
{
	public DateTime Now()
	{
		return DateTime.Now;
	}

	public DateTime UtcNow()
	{
		return DateTime.UtcNow;
	}
}
