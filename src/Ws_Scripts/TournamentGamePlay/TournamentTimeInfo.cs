// One tournament's times of the day ("HH:mm", hours past 23 running into the next day): its start, the start of its rewards, its end.
public class TournamentTimeInfo
{
    public string start;
    public string reward;
    public string end;

    /// <summary>
    /// The day's tournaments from the config's schedule, sorted by start time
    /// </summary>
    public static TournamentTimeInfo[] ParseList(TournamentConfig config)
    {
        var list = new TournamentTimeInfo[config.numTour];
        var startTime = config.startTime.Split(':');
        var start = int.Parse(startTime[0]) * 60 + int.Parse(startTime[1]);
        for (int i = 0; i < list.Length; i++)
        {
            var timeInfo = new TournamentTimeInfo();
            timeInfo.start = ToTimeOfDay(start);
            timeInfo.reward = ToTimeOfDay(start + config.playMinutes);
            timeInfo.end = ToTimeOfDay(start + config.playMinutes + config.rewardMinutes);
            list[i] = timeInfo;
            start += config.playMinutes + config.rewardMinutes;
        }
        return list;
    }

    private static string ToTimeOfDay(int minutes)
    {
        return string.Format("{0:00}:{1:00}", minutes / 60, minutes % 60);
    }
}
