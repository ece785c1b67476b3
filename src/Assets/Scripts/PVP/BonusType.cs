// The currency a reward is paid in.
public enum BonusType
{
	/// <summary>
	/// The Arena pays Gold below MAX_WIN wins and Crystal at it.
	/// </summary>
	Gold,
	Crystal
}
