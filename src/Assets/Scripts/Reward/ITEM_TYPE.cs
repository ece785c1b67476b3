// The ids of the items a reward can hold.
public static class ITEM_TYPE
{
	public const int Gold = 1;

	public const int Crystal = 2;

	public const int NORMAL_BOX = 24;

	public const int EPIC_BOX = 25;

	public const int Ticket = 34;

	/// <summary>
	/// Gives the label the reward panel shows for an id: 34 gives "Ticket", while an unlisted id
	/// such as 7 gives "Item 7".
	/// </summary>
	public static string Name(int id)
	{
		switch (id)
		{
		case Gold:
			return "Gold";
		case Crystal:
			return "Crystal";
		case NORMAL_BOX:
			return "Normal chest";
		case EPIC_BOX:
			return "Epic chest";
		case Ticket:
			return "Ticket";
		default:
			return "Item " + id;
		}
	}
}
