namespace ABIPlugins
{
	// Recommends the next start pack.
	public class UIRecommendStartpack : SingletonPopup<UIRecommendStartpack>
	{
		public int indexStartPack;

		public void Show(int index)
		{
			indexStartPack = index;
			Show();
		}

		public void Show(int index, System.Action onHidden)
		{
			indexStartPack = index;
			Show(null, false, onHidden);
		}
	}
}
