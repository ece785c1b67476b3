// The daily quests' categories, one quest of each a day.
public enum TypeDailyQuest
{
	/// <summary>
	/// The members get the values 0 to 5 in order; inserting one shifts every member after it.
	/// </summary>
	CAMPAIN,
	BOSS,
	ENDLESS,
	PVP,
	OTHER,
	SOCIAL
}
