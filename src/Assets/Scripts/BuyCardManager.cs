/*
 * Drives one card-purchase button. Start compares the stored tier under idCard+"DC" with typeCard,
 * then either hides the button or shows the price and the star requirement. A click spends gold
 * (typeBuy 0) or crystal (typeBuy 1), or runs an in-app purchase (typeBuy 2). Each successful path
 * goes through CardBought, which saves the tier and repaints the card screen through CardManager.
 */
using Localization;
using UnityEngine;
using ABIPlugins;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class BuyCardManager : MonoBehaviour
{
	public int typeBuy;
	public int cost;
	public int requireStar;
	public Text txtRequire;
	public GameObject txtHaveThis;
	public GameObject sameThis;
	public int typeCard;
	public string idCard;
	public string skuInapp;
	public string costInapp;
	public SoundFollow sound;
	/// <summary>
	/// Total stars over the passed campaign levels. It is summed in Start only when the card isn't
	/// owned and typeBuy isn't 2, and ClickBuy relies on that value for its requirement check.
	/// </summary>
	int coutStar = 0;
	/// <summary>
	/// Display-only mode: Start only toggles the owned and not-owned markers and returns before any
	/// price or star setup.
	/// </summary>
	public bool notBuy = false;
	Button btnBuy;
	void Start ()
	{
		btnBuy = GetComponent<Button> ();
		if (btnBuy != null) {
			btnBuy.onClick.AddListener (ClickBuy);
		}

		if (notBuy) {
			// A stored tier at or above typeCard counts as owned, so with a stored 2 a tier-1 card
			// shows as owned.
			if (DecodeData.Get (idCard + "DC", 0) >= typeCard) {
				if (sameThis != null) {
					sameThis.SetActive (false);
				}
				txtHaveThis.SetActive (true);
			} else {
				if (sameThis != null) {
					sameThis.SetActive (true);
				}
				txtHaveThis.SetActive (false);
			}
			return;
		}
		Debug.Log (DecodeData.Get (idCard + "DC", 0) + " " + typeCard);
		if (DecodeData.Get (idCard + "DC", 0) >= typeCard) {
			gameObject.SetActive (false);
			txtHaveThis.SetActive (true);
			if (txtRequire != null) {
				txtRequire.gameObject.SetActive (false);
			}
		} else {
			if (typeBuy == 2) {
				// Until the store reports a price, the fixed costInapp text is shown.
				if (InAppManager.Instance.GetPrice (skuInapp) == null) {
					GetComponentInChildren<Text> ().text = costInapp;
				} else {
					GetComponentInChildren<Text> ().text = InAppManager.Instance.GetPrice (skuInapp);
				}
			} else {
				txtHaveThis.SetActive (false);
				GetComponentInChildren<Text> ().text = cost.ToString ("n0");
				// Sums levels 1 through the stored LEVEL, and a missing entry counts as 1: with
				// LEVEL 3 and entries 3, 2 and none, the total is 6.
				for (int i = 1; i <= DecodeData.Get (GAMESTATE.LEVEL, 1); i++) {
					coutStar += DecodeData.Get (GAMESTATE.PASS_CAMPAIGN + i, 1);
				}

				if (coutStar < requireStar) {
					if (txtRequire != null) {
						txtRequire.text = TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue (LocalizationKey.popup_require) + " " + requireStar;
					}
				} else {
					if (txtRequire != null) {
						txtRequire.gameObject.SetActive (false);
					}
				}
			}
		}


	}

	void ClickBuy ()
	{
		// Clicks are ignored while any popup is open.
		if (PopupManager.Instance.popupStacks.Count > 0) {
			return;
		}
		Singleton<SoundManager>.Instance.PlaySoundUI (GAMESTATE.SOUND_CLICK);
		if (typeBuy == 0) {
			if (coutStar < requireStar) {
				SingletonPopup<DialogConfirm>.Instance.Show (TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue (LocalizationKey.msg_require_star, requireStar));
			} else {
				// The balance is checked before the negative update, so a failed check spends
				// nothing.
				if (GoldInapp.Instance.CheckGold (cost)) {
					GoldInapp.Instance.UpdateGold (-cost, SpendGold.Card);
					CardBought ();

					//Send log unlock card
					Singleton<AnalysticManager>.Instance.UnlockCard (typeCard, idCard);
				} else {
					// The dialog's callback opens the in-app dialog.
					SingletonPopup<DialogConfirm>.Instance.Show (TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue (LocalizationKey.msg_not_enough_gold), () => {
						SingletonPopup<DialogInapp>.Instance.Show (0, true);
					});
				}
			}

		} else if (typeBuy == 1) {
			if (coutStar < requireStar) {
				SingletonPopup<DialogConfirm>.Instance.Show (TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue (LocalizationKey.msg_require_star, requireStar));
			} else {
				if (GoldInapp.Instance.CheckCrystal (cost)) {
					GoldInapp.Instance.UpdateCrystal (-cost, SpendCrystal.Card);
					CardBought ();

					//Send log unlock card
					Singleton<AnalysticManager>.Instance.UnlockCard (typeCard, idCard);
				} else {
					SingletonPopup<DialogConfirm>.Instance.Show (TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue (LocalizationKey.msg_not_enough_crystal), () => {
						SingletonPopup<DialogInapp>.Instance.Show (3, true);
					});
				}
			}
		} else if (typeBuy == 2) {
			// Without a network, the purchase is not started and a message is shown.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				Debug.Log ("Error. Check internet connection!");
				SingletonPopup<DialogConfirm>.Instance.Show (TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue (LocalizationKey.msg_check_internet));
				return;
			}
			// The callback arrives later; only a successful result unlocks the card, and failure
			// or cancel changes nothing here.
			InAppManager.Instance.PurchaseProduct (skuInapp, 100, IapStatus.Card, (shop) => {
				if (shop.success) {
					CardBought ();

					//Send log unlock card
					Singleton<AnalysticManager>.Instance.UnlockCard (typeCard, idCard);
				}
			});
		}
	}

	void CardBought ()
	{
		// Both keys are written, but Start reads only the DecodeData key with the "DC" suffix.
		PlayerPrefs.SetInt (idCard, typeCard);
		DecodeData.Set (idCard + "DC", typeCard);
		Debug.Log (idCard + " " + typeCard);
		// Hides this button itself now that the card is owned.
		gameObject.SetActive (false);
		txtHaveThis.SetActive (true);
		if (txtRequire != null) {
			txtRequire.gameObject.SetActive (false);
		}
		if (sameThis != null) {
			sameThis.SetActive (false);
		}
		// Refreshes every card's tier visuals on the card screen.
		Singleton<CardManager>.Instance.UpdateColor ();

	}
}
