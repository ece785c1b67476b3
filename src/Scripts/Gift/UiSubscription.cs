// The subscription offer.
public class UiSubscription : SingletonPopup<UiSubscription>
{
	public void Show(System.Action onHidden)
	{
		Show(null, false, onHidden);
	}
}
