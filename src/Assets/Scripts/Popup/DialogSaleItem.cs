/*
 * Each listed pack's buy button buys it as a sale pack. Opening the popup shows only the button
 * whose pack matches pack and raises ItemManager.isSaleInappShow until it closes.
 */
using System;
using System.Collections.Generic;

namespace ABIPlugins
{
	// Offers a sale pack: the one asked for, or the random pack of the day.
	public class DialogSaleItem : SingletonPopup<DialogSaleItem>
	{
		public int pack;

		public bool isSale = true;

		public List<InappPack> packs;

		private void Awake()
		{
			foreach (InappPack p in packs)
			{
				// The lambda reads isSale when clicked, so the value set by the latest Show
				// applies.
				p.btnBuy.onClick.AddListener(() => p.Buy(IapStatus.Pack, isSale));
			}
		}

		private void OnEnable()
		{
			ItemManager.isSaleInappShow = true;
			InappPack.ShowOnly(packs, pack);
		}

		private void OnDisable()
		{
			ItemManager.isSaleInappShow = false;
		}

		public void Show(int pack)
		{
			// This is set before the base Show because activating the object runs OnEnable, which
			// filters the buttons by it.
			this.pack = pack;
			isSale = true;
			Show();
		}

		public void Show(int pack, bool isSale, Action onHidden)
		{
			this.pack = pack;
			this.isSale = isSale;
			Show(null, false, onHidden);
		}

		public void ShowRandom(Action onHidden, bool isSale = true)
		{
			pack = (int)ItemManager.showedPack;
			this.isSale = isSale;
			Show(null, false, onHidden);
		}
	}
}
