// Checks a tournament result before it is sent: no run passes its waves faster than MIN_SECONDS_PER_WAVE each, by the
// time played (TimeController); a result that does marks the player a hacker, whose results are not sent.
public class HackChecker
{
    public const int MIN_SECONDS_PER_WAVE = 3;

    public static readonly HackChecker instance = new HackChecker();

    public static bool isHacker;

    public void CheckTournamentResult(int wave)
    {
        // Wave 1 needs no time: reaching wave 5 with under 12 s played (4 × 3) marks a hacker.
        if ((wave - 1) * MIN_SECONDS_PER_WAVE > TimeController.Instance.timebonus)
        {
            isHacker = true;
        }
    }
}
