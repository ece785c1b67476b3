/*
 * Each button buys its pack as a best sale. Opening the popup shows only the button matching pack,
 * raises isBestSaleShow while it is open, and sets isBestSaleShowed, which closing does not clear.
 */
using System.Collections.Generic;

namespace ABIPlugins
{
	// Shows the best-sale pack on offer.
	public class UIBestSale : SingletonPopup<UIBestSale>
	{
		public int pack;

		public List<InappPack> packs;

		private void Awake()
		{
			foreach (InappPack p in packs)
			{
				p.btnBuy.onClick.AddListener(() => p.Buy(IapStatus.BestSale));
			}
		}

		private void OnEnable()
		{
			ItemManager.isBestSaleShow = true;
			ItemManager.isBestSaleShowed = true;
			InappPack.ShowOnly(packs, pack);
		}

		private void OnDisable()
		{
			ItemManager.isBestSaleShow = false;
		}

		public void Show(int pack)
		{
			// This is set before Show because activation runs OnEnable, which filters the buttons
			// by it.
			this.pack = pack;
			Show();
		}

		public void Show(int pack, System.Action onHidden)
		{
			this.pack = pack;
			Show(null, false, onHidden);
		}
	}
}
