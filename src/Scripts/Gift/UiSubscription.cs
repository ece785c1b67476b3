/*
 * Wires each pack's buy button once, then on each opening flags ItemManager.isSubcriptionShow
 * until closed and shows the offered pack.
 */
using System.Collections.Generic;

// The subscription offer: the one SubscriptionManager offers (packs by SubscriptionState).
public class UiSubscription : SingletonPopup<UiSubscription>
{
	public List<InappPack> packs;

	private void Awake()
	{
		foreach (InappPack p in packs)
		{
			p.btnBuy.onClick.AddListener(() => p.Buy(IapStatus.Subscription));
		}
	}

	private void OnEnable()
	{
		ItemManager.isSubcriptionShow = true;
		// SubType starts with NONE at 0, so GOLD (1) picks pack 0 and NONE gives -1.
		InappPack.ShowOnly(packs, (int)SubscriptionManager.showSubscription - 1);
	}

	private void OnDisable()
	{
		ItemManager.isSubcriptionShow = false;
	}

	public void Show(System.Action onHidden)
	{
		Show(null, false, onHidden);
	}
}
