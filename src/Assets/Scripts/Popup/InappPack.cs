using System;
using System.Collections.Generic;
using Localization;
using UnityEngine;
using UnityEngine.UI;

// A product an offer popup sells: its store sku, the pack (coin) InAppManager grants it under, its buy button and price.
[Serializable]
public class InappPack
{
	public string sku;

	public int pack;

	public Button btnBuy;

	public Text txtPrice;

	public void ShowPrice()
	{
		txtPrice.text = InAppManager.Instance.GetPrice(sku);
	}

	// Buys it in the store; a payment that fails, unless cancelled, is told to the player.
	public void Buy(IapStatus status, bool isSale = true, Action onBought = null)
	{
		// With no network the message shows and no purchase starts.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_check_internet));
			return;
		}
		// pack tells InAppManager what to grant; isSale is passed through.
		InAppManager.Instance.PurchaseProduct(sku, pack, status, (shop) =>
		{
			if (shop.success)
			{
				if (onBought != null)
				{
					onBought();
				}
			}
			else if (!shop.cancel)
			{
				SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_payment_fail));
			}
		}, isSale);
	}

	// Shows only the pack asked for, with its price.
	public static void ShowOnly(List<InappPack> packs, int pack)
	{
		foreach (InappPack p in packs)
		{
			// Prices are refreshed on every pack, hidden ones too.
			p.btnBuy.gameObject.SetActive(p.pack == pack);
			p.ShowPrice();
		}
	}
}
