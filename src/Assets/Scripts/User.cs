using System.Collections.Generic;

// A player as the leaderboards keep them (short keys, as stored on the server): k their Facebook id, n their name,
// b their best endless wave, c their campaign level, e their combat power in thousands, f their limit and g their
// power upgrades, h their best ship, and the ships they own.
public class User
{
	public string k = string.Empty;
	public string n = string.Empty;
	public int b;
	public int c;
	public int e;
	public int f;
	public int g;
	public int h;
	public List<int> listSpaceShip = new List<int>();
}
