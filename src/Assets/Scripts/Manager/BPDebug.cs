using UnityEngine;

// The game's debug log; every message goes to the log, whatever the caller's flag.
public static class BPDebug
{
	public static void LogMessage(string message, bool isDebug = true)
	{
		Debug.Log(message);
	}
}
