using System;

namespace ABIPlugins
{
	// Offers a sale pack: the one asked for, or the random pack of the day.
	public class DialogSaleItem : SingletonPopup<DialogSaleItem>
	{
		public int pack;

		public bool isSale = true;

		public void Show(int pack)
		{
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
