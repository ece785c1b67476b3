using UnityEngine;
using UnityEngine.UI;

// The player's gold and crystal balance, kept encoded in prefs, and the labels that show it.
public class GoldInapp : Singleton<GoldInapp>
{
	public Text txtGold;

	public Text txtCrystal;

	public Text txtGoldUp;

	public Image imgBtnGold;

	public Sprite sprGoldSale;

	private int Gold
	{
		get
		{
			return DecodeData.Get(GAMESTATE.GOLD, 0);
		}
	}

	private int Crystal
	{
		get
		{
			return DecodeData.Get(GAMESTATE.CRYSTAl, 0);
		}
	}

	private void Start()
	{
		ShowBalance();
	}

	public bool CheckGold(int gold)
	{
		return Gold >= gold;
	}

	public bool CheckCrystal(int crystal)
	{
		return Crystal >= crystal;
	}

	public void UpdateGold(int gold, CollectGold reason)
	{
		AddGold(gold);
	}

	public void UpdateGold(int gold, SpendGold reason)
	{
		AddGold(gold);
	}

	public void UpdateCrystal(int crystal, CollectCrystal reason)
	{
		AddCrystal(crystal);
	}

	public void UpdateCrystal(int crystal, SpendCrystal reason)
	{
		AddCrystal(crystal);
	}

	// Marks the gold shop button while a sale is on.
	public void ActiveSpriteSale()
	{
		if (imgBtnGold != null)
		{
			imgBtnGold.sprite = sprGoldSale;
		}
	}

	// Shows the gold just earned above the balance for a moment.
	public void ShowGoldUp(int gold)
	{
		if (txtGoldUp != null)
		{
			txtGoldUp.text = "+" + gold;
			txtGoldUp.gameObject.SetActive(true);
			CancelInvoke("HideGoldUp");
			Invoke("HideGoldUp", 1.5f);
		}
	}

	private void HideGoldUp()
	{
		txtGoldUp.gameObject.SetActive(false);
	}

	private void AddGold(int gold)
	{
		DecodeData.Set(GAMESTATE.GOLD, Gold + gold);
		ShowBalance();
	}

	private void AddCrystal(int crystal)
	{
		DecodeData.Set(GAMESTATE.CRYSTAl, Crystal + crystal);
		ShowBalance();
	}

	private void ShowBalance()
	{
		if (txtGold != null)
		{
			txtGold.text = Gold.ToString();
		}
		if (txtCrystal != null)
		{
			txtCrystal.text = Crystal.ToString();
		}
	}
}
