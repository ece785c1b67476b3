namespace ABIPlugins
{
	// Shows the gift of the player's day in the 28-day return calendar.
	public class UIDailyGiftNew : SingletonPopup<UIDailyGiftNew>
	{
		public int dayReturn;

		public void Show(int day)
		{
			dayReturn = day;
			Show();
		}
	}
}
