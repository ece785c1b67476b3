/*
 * Lists every start pack with its price and disables the button of any pack whose StartPackNew
 * prefs key is nonzero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ABIPlugins
{
	// Shows the start packs; one bought can't be bought again.
	public class StartPackController : SingletonPopup<StartPackController>
	{
		public List<InappPack> packs;

		private void Awake()
		{
			foreach (InappPack p in packs)
			{
				// ShowPacks runs again after a successful purchase to refresh the prices and which
				// buttons stay enabled.
				p.btnBuy.onClick.AddListener(() => p.Buy(IapStatus.StartPack, true, ShowPacks));
			}
		}

		private void OnEnable()
		{
			ShowPacks();
		}

		void ShowPacks()
		{
			foreach (InappPack p in packs)
			{
				p.ShowPrice();
				p.btnBuy.interactable = PlayerPrefs.GetInt("StartPackNew" + p.pack, 0) == 0;
			}
		}
	}
}
