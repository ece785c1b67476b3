using UnityEngine;

// What the device's back button acts on: the screen it is in (type 0 is Home), and whether the level just ended.
public class EventBackButton : Singleton<EventBackButton>
{
	public int type;

	public bool endGameSuccess;
}
