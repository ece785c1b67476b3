// What an ad break (a level's end, going home, a replay) shows.
public enum AdShowAction
{
	None,
	AdmobShow,
	InappShow
}

// Decides what each ad break shows. The pattern gives one letter per break and repeats: 'a' an ad, 'i' an
// in-app offer, any other letter nothing. The first delayCount breaks of a run show nothing, and at least
// minBreaksBetweenShows breaks pass from one show to the next.
public class AdShowHandler
{
	private string pattern;
	private int delayCount;
	private int minBreaksBetweenShows;

	private int breakCount = 0;
	private int lastShowBreak;

	public AdShowHandler(string pattern, int delayCount, int minBreaksBetweenShows)
	{
		this.pattern = pattern;
		this.delayCount = delayCount;
		this.minBreaksBetweenShows = minBreaksBetweenShows;
		lastShowBreak = -minBreaksBetweenShows;
	}

	public AdShowAction GetNextAdShowAction()
	{
		int current = breakCount;
		breakCount++;
		if (current < delayCount || string.IsNullOrEmpty(pattern) || current - lastShowBreak < minBreaksBetweenShows)
		{
			return AdShowAction.None;
		}

		AdShowAction action;
		switch (pattern[current % pattern.Length])
		{
			case 'a':
				action = AdShowAction.AdmobShow;
				break;
			case 'i':
				action = AdShowAction.InappShow;
				break;
			default:
				action = AdShowAction.None;
				break;
		}
		if (action != AdShowAction.None)
		{
			lastShowBreak = current;
		}
		return action;
	}
}
