using UnityEngine;
using UnityEngine.UI;

// Shows the player what they have just been given: items by id (ITEM_TYPE) with their amounts.
public class UIRewardAll : MonoBehaviour
{
	public static UIRewardAll instance;

	public GameObject panel;

	public Text txtReward;

	public Animator animGold;

	public Animator animCrystal;

	public int[] itemIds = new int[0];

	public int[] amounts = new int[0];

	private void Awake()
	{
		instance = this;
	}

	public void ShowItem(int[] itemIds, int[] amounts, bool showPanel = true)
	{
		this.itemIds = itemIds;
		this.amounts = amounts;
		string text = string.Empty;
		for (int i = 0; i < itemIds.Length; i++)
		{
			text += (i > 0 ? "\n" : string.Empty) + ITEM_TYPE.Name(itemIds[i]) + " x" + amounts[i];
		}
		txtReward.text = text;
		panel.SetActive(showPanel);
	}

	public void ShowGold(int gold)
	{
		ShowItem(new[] { ITEM_TYPE.Gold }, new[] { gold });
	}

	public void ShowCrystal(int crystal)
	{
		ShowItem(new[] { ITEM_TYPE.Crystal }, new[] { crystal });
	}

	// Plays the coins (or crystals) flying to the balance, without the panel.
	public void ShowOnlyAnim(TypeRewardAll type)
	{
		(type == TypeRewardAll.GOLD ? animGold : animCrystal).SetTrigger("Show");
	}
}

public enum TypeRewardAll
{
	GOLD,
	CRYSTAL
}
