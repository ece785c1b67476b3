/*
 * Each button buys its pack as a start pack. Opening the popup shows only the button whose pack
 * field equals indexStartPack and raises ItemManager.isStarterPackShow until the popup closes.
 */
using System.Collections.Generic;

namespace ABIPlugins
{
	// Recommends the next start pack.
	public class UIRecommendStartpack : SingletonPopup<UIRecommendStartpack>
	{
		public int indexStartPack;

		public List<InappPack> packs;

		private void Awake()
		{
			foreach (InappPack p in packs)
			{
				p.btnBuy.onClick.AddListener(() => p.Buy(IapStatus.StartPack));
			}
		}

		private void OnEnable()
		{
			ItemManager.isStarterPackShow = true;
			InappPack.ShowOnly(packs, indexStartPack);
		}

		private void OnDisable()
		{
			ItemManager.isStarterPackShow = false;
		}

		public void Show(int index)
		{
			// This is set first because activating the popup runs OnEnable, which reads it.
			indexStartPack = index;
			Show();
		}

		public void Show(int index, System.Action onHidden)
		{
			indexStartPack = index;
			Show(null, false, onHidden);
		}
	}
}
