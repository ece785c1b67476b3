// The ids of the items a reward can hold.
public static class ITEM_TYPE
{
	public const int Gold = 1;

	public const int Crystal = 2;

	public static string Name(int id)
	{
		switch (id)
		{
		case Gold:
			return "Gold";
		case Crystal:
			return "Crystal";
		default:
			return "Item " + id;
		}
	}
}
