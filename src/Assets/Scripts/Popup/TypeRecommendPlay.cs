// The game modes the home screen may recommend.
public enum TypeRecommendPlay
{
	/// <summary>
	/// Declaration order sets the int values, 0 to 3.
	/// </summary>
	Multi,
	Clan,
	BossWorld,
	Event
}
