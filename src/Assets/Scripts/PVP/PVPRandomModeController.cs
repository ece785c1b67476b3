using System;

// Whether the PvP random-ship mode is open, as the game server tells once a run: open or not, and for how many
// milliseconds more.
public class PVPRandomModeController : TSingleton<PVPRandomModeController>
{
	private bool isRandomPlaying;
	private DateTime closeTime;

	public bool IsInitialize { get; private set; }

	public void Init(bool isRandomPlaying, long remainTime)
	{
		this.isRandomPlaying = isRandomPlaying;
		// Kept as a UTC moment, so later checks need no elapsed count and a change of time zone
		// does not move it. A remainTime of 0 or less closes the mode at once.
		closeTime = DateTime.UtcNow.AddMilliseconds(remainTime);
		IsInitialize = true;
	}

	public bool IsRandomShipOpening()
	{
		// False until Init has run.
		return IsInitialize && isRandomPlaying && DateTime.UtcNow < closeTime;
	}
}
