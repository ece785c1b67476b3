// The daily quests' ids that the game reports progress under, by what they count (see the DailyQuest table).
public static class AchivermentType
{
	/// <summary>
	/// These are fixed ids; changing one breaks their match with the quest table.
	/// </summary>
	public const int VICTORY = 1;

	public const int SURVIVAL = 2;

	public const int RICHER = 3;
}

public static class TaskType
{
	public const int MINI_SHIP_MINI_SHIP = 7;
}

public enum TypeDataQuestOther
{
	booster = 28
}
