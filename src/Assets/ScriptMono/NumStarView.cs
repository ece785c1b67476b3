using Localization;
using UnityEngine;
using UnityEngine.UI;

public class NumStarView : MonoBehaviour
{
	public Text txtStar;

	private void Start()
	{
		int num = 0;
		for (int i = 1; i <= DecodeData.Get(GAMESTATE.LEVEL, 1); i++)
		{
			num += DecodeData.Get(GAMESTATE.PASS_CAMPAIGN + i, 1);
		}
		for (int i = 1; i <= 10; i++)
		{
			num += Singleton<ItemManager>.Instance.GetPassLevelSpecial(i);
			num += Singleton<ItemManager>.Instance.GetPassSkinSpecial(i);
		}
		this.txtStar.text = string.Empty + num;
	}
}
