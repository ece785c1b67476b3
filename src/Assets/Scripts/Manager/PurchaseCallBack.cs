// What a purchase came to, for the caller of InAppManager.PurchaseProduct.
public class PurchaseCallBack
{
	public bool success;

	public bool cancel;

	public int vipPoint;
}

// What a purchase is for; with the pack index (coin) it tells InAppManager what to grant.
public enum IapStatus
{
	Pack,
	BuyItem,
	StartPack,
	Card,
	BestSale,
	UnLock,
	Subscription
}
