namespace ABIPlugins
{
	// Shows the start packs.
	public class StartPackController : SingletonPopup<StartPackController>
	{
	}
}
