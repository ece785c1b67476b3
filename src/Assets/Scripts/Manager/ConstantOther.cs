// Dates the shop's seasonal packs go by.
public static class ConstantOther
{
	// 25 December, in a year that is not a leap year.
	public const int DayOfYearNoel = 359;
}
