using System.Collections.Generic;
using UnityEngine;

// The shop, opened on one of its tabs (0 gold, 3 crystal, ...).
public class DialogInapp : SingletonPopup<DialogInapp>
{
	public int tab;

	public GameObject[] tabs;

	// The packs on the tabs, bought as items (IapStatus.BuyItem).
	public List<InappPack> packs;

	// The gold packs whose first purchase is doubled, by their x2Inapp flag (1..6).
	private static readonly int[] x2Golds = { 0, 4000, 400000, 13000, 30000, 70000, 200000 };

	private void Awake()
	{
		foreach (InappPack p in packs)
		{
			p.btnBuy.onClick.AddListener(() => p.Buy(IapStatus.BuyItem));
		}
	}

	private void OnEnable()
	{
		ItemManager.isDialogInappShow = true;
		// Index 0 is a placeholder so that x2Golds[i] lines up with flag x2Inapp i.
		for (int i = 1; i < x2Golds.Length; i++)
		{
			// On every opening, each pack whose start pack of that gold amount has not been bought
			// gets its x2 flag set. No flag is cleared here.
			if (PlayerPrefs.GetInt("StartPackNew" + x2Golds[i], 0) == 0)
			{
				PlayerPrefs.SetInt("x2Inapp" + i, 1);
			}
		}
	}

	private void OnDisable()
	{
		ItemManager.isDialogInappShow = false;
	}

	public void Show(int tab, bool animate = false)
	{
		// The tab and prices are set before the popup shows.
		ShowTab(tab);
		Show(null, animate);
	}

	public void ShowTab(int tab)
	{
		this.tab = tab;
		for (int i = 0; i < tabs.Length; i++)
		{
			// An out-of-range tab hides every tab.
			tabs[i].SetActive(i == tab);
		}
		foreach (InappPack p in packs)
		{
			p.ShowPrice();
		}
	}
}
