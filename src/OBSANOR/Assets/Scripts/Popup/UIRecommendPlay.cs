namespace ABIPlugins
{
	// Recommends a game mode the player has not tried yet.
	public class UIRecommendPlay : SingletonPopup<UIRecommendPlay>
	{
		public TypeRecommendPlay typeRecommend;

		public void Show(TypeRecommendPlay type)
		{
			typeRecommend = type;
			Show();
		}
	}
}
