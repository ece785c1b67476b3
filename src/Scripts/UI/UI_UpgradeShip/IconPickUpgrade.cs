using UnityEngine;

// The upgrade screen's ship picker: the ship picked, its unlock effect, and the badges on ships bought but not yet looked at.
public class IconPickUpgrade : Singleton<IconPickUpgrade>
{
	public int index = 1;

	public Transform mainSpaceship;

	public GameObject fxSkinShip;

	public GameObject fxUnlock;

	public GameObject[] notiSpaceship = new GameObject[0];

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
