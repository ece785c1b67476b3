/*
 * Shows objCard once the stored level reaches 8, saving ActiveCard as 1 so it stays visible on
 * later starts.
 */
using UnityEngine;

public class CardStart : Singleton <CardStart>
{
	public GameObject objCard;

	void Start ()
	{
		if (DecodeData.Get (GAMESTATE.LEVEL, 1) >= 8 && PlayerPrefs.GetInt ("ActiveCard", 0) == 0) {
			ActiveCard ();
		}
		if (PlayerPrefs.GetInt ("ActiveCard", 0) == 1) {
			objCard.SetActive (true);
		}
	}

	public void ActiveCard ()
	{
		PlayerPrefs.SetInt ("ActiveCard", 1);
		objCard.SetActive (true);
	}
}
