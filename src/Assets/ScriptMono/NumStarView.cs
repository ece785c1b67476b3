/*
 * Counts stars and shows the total. Each campaign level from 1 up to the stored level adds its
 * pass value, which defaults to 1. Then special-level and special-skin pass values for indices 1
 * to 10 are added.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class NumStarView : MonoBehaviour
{
	public Text txtStar;

	private void Start()
	{
		int starCount = 0;
		for (int i = 1; i <= DecodeData.Get(GAMESTATE.LEVEL, 1); i++)
		{
			starCount += DecodeData.Get(GAMESTATE.PASS_CAMPAIGN + i, 1);
		}
		for (int i = 1; i <= 10; i++)
		{
			starCount += Singleton<ItemManager>.Instance.GetPassLevelSpecial(i);
			starCount += Singleton<ItemManager>.Instance.GetPassSkinSpecial(i);
		}
		this.txtStar.text = string.Empty + starCount;
	}
}
