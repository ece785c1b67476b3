// The subscription offer.
public class UiSubscription : SingletonPopup<UiSubscription>
{
}
