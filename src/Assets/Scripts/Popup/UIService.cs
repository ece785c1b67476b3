namespace ABIPlugins
{
	// The service popup: invite friends and the support links.
	public class UIService : SingletonPopup<UIService>
	{
	}
}
