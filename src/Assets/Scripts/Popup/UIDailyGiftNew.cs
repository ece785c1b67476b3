using UnityEngine;
using UnityEngine.UI;

namespace ABIPlugins
{
	// Shows the gift of the player's day in the 28-day return calendar, claimed once that day.
	public class UIDailyGiftNew : SingletonPopup<UIDailyGiftNew>
	{
		public int dayReturn;

		// The calendar's gifts, day 1 first: gold or crystals (ITEM_TYPE) and their amounts.
		public int[] itemIds;

		public int[] amounts;

		public Text txtGift;

		public Button btnClaim;

		private void Awake()
		{
			btnClaim.onClick.AddListener(ClickClaim);
		}

		public void Show(int day)
		{
			dayReturn = day;
			// day is 1-based, so itemIds and amounts need at least day entries.
			txtGift.text = ITEM_TYPE.Name(itemIds[day - 1]) + " x" + amounts[day - 1];
			Show();
		}

		public void ClickClaim()
		{
			string today = TimeFromToGoogle.Instance.Now().ToString("yyyyMMdd");
			// One claim per day by the date from TimeFromToGoogle. A second tap that day just
			// closes the popup.
			if (PlayerPrefs.GetString("DailyGiftClaimed", string.Empty) == today)
			{
				Hide();
				return;
			}
			// The date is saved before the reward is granted.
			PlayerPrefs.SetString("DailyGiftClaimed", today);
			int amount = amounts[dayReturn - 1];
			// Any item id other than Crystal is paid as gold.
			if (itemIds[dayReturn - 1] == ITEM_TYPE.Crystal)
			{
				Singleton<GoldInapp>.Instance.UpdateCrystal(amount, CollectCrystal.DailyGift);
			}
			else
			{
				Singleton<GoldInapp>.Instance.UpdateGold(amount, CollectGold.DailyGift);
			}
			UIRewardAll.instance.ShowItem(new[] { itemIds[dayReturn - 1] }, new[] { amount });
			Hide();
		}
	}
}
