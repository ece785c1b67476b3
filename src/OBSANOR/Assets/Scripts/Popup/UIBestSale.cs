namespace ABIPlugins
{
	// Shows the best-sale pack on offer.
	public class UIBestSale : SingletonPopup<UIBestSale>
	{
		public int pack;

		public void Show(int pack)
		{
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
