// A Facebook friend who plays, as their profile shows them: id (their Facebook id), name, best endless wave, campaign
// level, best ship (from 1), limit and power upgrades, and combat power in thousands.
public class Friends
{
    public string id;
    public string name;
    public int highWaveEndless;
    public int level;
    public int bestSpaceship;
    public int limit;
    public int power;
    public int combatPower;
}
