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

	// Shows the rewards, with the coins' sound unless asked for silence.
	public void ShowItem(int[] itemIds, int[] amounts, bool playSound = true)
	{
		this.itemIds = itemIds;
		this.amounts = amounts;
		string text = string.Empty;
		for (int i = 0; i < itemIds.Length; i++)
		{
			text += (i > 0 ? "\n" : string.Empty) + ITEM_TYPE.Name(itemIds[i]) + " x" + amounts[i];
		}
		txtReward.text = text;
		panel.SetActive(true);
		if (playSound)
		{
			Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_COIN);
		}
	}

	public void ShowGold(int gold, bool playSound = true)
	{
		ShowItem(new[] { ITEM_TYPE.Gold }, new[] { gold }, playSound);
	}

	public void ShowCrystal(int crystal, bool playSound = true)
	{
		ShowItem(new[] { ITEM_TYPE.Crystal }, new[] { crystal }, playSound);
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
