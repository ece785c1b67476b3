// A day's tournaments: their date ("yyyy-MM-dd"), how many run, the entry fee, the prize currency ("Gold" or "Crystal"),
// the level needed, and their schedule: the first one starts at startTime ("HH:mm"), each is played for playMinutes,
// then gives out its rewards for rewardMinutes, and the next one starts when it ends.
public class TournamentConfig
{
    public string date;
    public int numTour;
    public int req;
    public string bonusType;
    public int level;
    public string startTime;
    public int playMinutes;
    public int rewardMinutes;
}
