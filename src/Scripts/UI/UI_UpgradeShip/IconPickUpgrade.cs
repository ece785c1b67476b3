using UnityEngine;
using UnityEngine.UI;

// The upgrade screen's ship picker: the ship picked with its stars, power and the player's combat power, its unlock
// effect, and the badges on ships bought but not yet looked at.
public class IconPickUpgrade : Singleton<IconPickUpgrade>
{
	public int index = 1;

	public Text txtPower;

	public Text txtCP;

	public Transform mainSpaceship;

	public GameObject fxSkinShip;

	public GameObject fxUnlock;

	public GameObject[] notiSpaceship = new GameObject[0];

	private void Start()
	{
		if (ItemManager.shipRecommend != 0)
		{
			index = ItemManager.shipRecommend;
		}
		UIUpgradeShip ui = UIUpgradeShip.instance;
		ui.UpdateStar(index);
		if (DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(index), 0) == 1)
		{
			ui.ShowMainUnlock(index - 1);
		}
		else
		{
			ui.ShowMainLock(index - 1);
		}
		txtPower.text = "Lv " + DecodeData.Get(GAMESTATE.POWER_UP_SHIP + index, 0);
		txtCP.text = new CombatPowerManager().CalculateTotalCP().ToString("n0");
		PlayerPrefs.SetInt("SeenSpaceship" + index, 1);
		SetNotiSpaceship();
	}

	public void SetNotiSpaceship()
	{
		for (int i = 0; i < notiSpaceship.Length; i++)
		{
			bool owned = DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(i + 1), 0) == 1;
			notiSpaceship[i].SetActive(owned && PlayerPrefs.GetInt("SeenSpaceship" + (i + 1), 0) == 0);
		}
	}

	public void ShowFxUnlock()
	{
		fxUnlock.SetActive(true);
	}
}
