/*
 * Card screen singleton. Start plays menu music, seeds the super-time tier, and paints each card's
 * tier. If ItemManager.cardRecommend is set, Start selects that card, scrolls to it and then
 * clears it. BuyCardManager calls UpdateColor again after each purchase.
 */
using ABIPlugins;
using Localization;
using UnityEngine;

public class CardManager : Singleton <CardManager>
{
	public RectTransform rectScrollCard;
	public GameObject[] listCard;
	public ImageChange[] changeList;
	public GameObject[] listSelect;

	void Start ()
	{
		Singleton<SoundManager>.Instance.PlayMusic (GAMESTATE.MUSIC_MENU1);
		// Seeds a 0 to 1, matching the default of 1 that UpdateColor uses for this key.
		if (DecodeData.Get (GAMESTATE.CARD_SUPER_TIME, 0) == 0) {
			DecodeData.Set (GAMESTATE.CARD_SUPER_TIME, 1);
		}
		UpdateColor ();

		Debug.Log ("ItemManager.cardRecommend:" + ItemManager.cardRecommend);
		if (ItemManager.cardRecommend != 0) {
			OnLickCard (ItemManager.cardRecommend);
			// Each card slot is 210 units wide, so card 3 shifts the scroll content 630 units
			// left.
			rectScrollCard.localPosition = new Vector3 (rectScrollCard.localPosition.x - (210 * ItemManager.cardRecommend), rectScrollCard.localPosition.y, rectScrollCard.localPosition.z);
			// Cleared so the jump happens only on this visit.
			ItemManager.cardRecommend = 0;
		}

	}

	public void UpdateColor ()
	{
		// Each changeList slot is tied to a fixed card index from 0 to 9, which must match the
		// card order in the scene.
		changeList [0].ChangeAll (DecodeData.Get (GAMESTATE.CARD_SHEILD_TIME, 0), true);
		changeList [1].ChangeAll (DecodeData.Get (GAMESTATE.CARD_SUPER_TIME, 1), true);
		changeList [2].ChangeAll (DecodeData.Get (GAMESTATE.CARD_DAMAGE, 0), true);
		changeList [3].ChangeAll (DecodeData.Get (GAMESTATE.CARD_POWER, 0), true);
		changeList [4].ChangeAll (DecodeData.Get (GAMESTATE.CARD_SLOW_BULLET, 0), true);
		changeList [5].ChangeAll (DecodeData.Get (GAMESTATE.CARD_SLOW_ENEMY, 0), true);
		changeList [6].ChangeAll (DecodeData.Get (GAMESTATE.CARD_BOMB_DAME, 0), true);
		changeList [7].ChangeAll (DecodeData.Get (GAMESTATE.CARD_DRONE_TIME, 0), true);
		changeList [8].ChangeAll (DecodeData.Get (GAMESTATE.CARD_QUEST_DROP, 0), true);
		changeList [9].ChangeAll (DecodeData.Get (GAMESTATE.CARD_LUCKY_SHIP, 0), true);
	}

	public void OnLickCard (int index)
	{
		// Indexes above 9 have no card and show a coming-soon message instead.
		if (index > 9) {
			SingletonPopup<DialogConfirm>.Instance.Show (TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue (LocalizationKey.msg_coming_soon));
			return;
		}
		// Clearing everything first leaves exactly one card detail and one selection marker
		// active.
		DeactiveAll ();
		listCard [index].SetActive (true);
		listSelect [index].SetActive (true);
	}

	void DeactiveAll ()
	{
		foreach (var item in listCard) {
			item.SetActive (false);
		}
		foreach (var item in listSelect) {
			item.SetActive (false);
		}
	}

	public void ClickForDetail ()
	{
		Singleton<SoundManager>.Instance.PlaySoundUI (GAMESTATE.SOUND_CLICK);
		SingletonPopup<DialogInapp>.Instance.Show (3, true);
	}
}
