namespace ABIPlugins
{
	// Recommends a game mode the player has not tried yet; Go leads there as Home's own buttons do.
	public class UIRecommendPlay : SingletonPopup<UIRecommendPlay>
	{
		/// <summary>
		/// Read by ClickGo; Show(type) sets it before the popup opens.
		/// </summary>
		public TypeRecommendPlay typeRecommend;

		public void Show(TypeRecommendPlay type)
		{
			typeRecommend = type;
			Show();
		}

		public void ClickGo()
		{
			// The popup is hidden before any branch runs; a type with no case only closes it.
			Hide();
			switch (typeRecommend)
			{
				case TypeRecommendPlay.Multi:
					// Invoking the button's onClick runs the same listeners as a tap on Home's
					// multiplayer button.
					HomeController.Instance.btnMultiplayer.onClick.Invoke();
					break;
				case TypeRecommendPlay.Clan:
					HomeController.Instance.ClickClan();
					break;
				case TypeRecommendPlay.BossWorld:
					Singleton<WaitScene>.Instance.LoadScene("BossWorldLoopy");
					break;
				case TypeRecommendPlay.Event:
					EventController.instance.ClickEvent();
					break;
			}
		}
	}
}
