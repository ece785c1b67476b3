/*
 * Sells a start pack. A PlayerPrefs flag "StartPackNew"+index equal to 1 marks it bought, and
 * Start shows doneBuy or activeBuy from that flag. Start shows the store price, or priceDefault
 * while none is known. A click refuses when the pack is owned or the device is offline, otherwise
 * it buys through InAppManager and swaps the visuals on success. This class only reads the flag
 * and never writes it.
 */
using Localization;
using UnityEngine;
using ABIPlugins;
using UnityEngine.Purchasing;

public class BuyStartPack : MonoBehaviour
{
	public GameObject doneBuy;
	public GameObject activeBuy;
	public TextMesh txtPrice;
	public string priceDefault;
	public int index;
	public string sku;

	void Start ()
	{
		if (PlayerPrefs.GetInt ("StartPackNew" + index, 0) == 1) {
			doneBuy.SetActive (true);
			activeBuy.SetActive (false);
		} else {
			doneBuy.SetActive (false);
			activeBuy.SetActive (true);
			// The collider is enabled only for an unbought pack; OnMouseUpAsButton needs it to
			// receive clicks.
			GetComponent<Collider2D> ().enabled = true;
		}

		if (InAppManager.Instance.GetPrice (sku) == null) {
			txtPrice.text = priceDefault;
		} else {
			txtPrice.text = InAppManager.Instance.GetPrice (sku);
		}
	}

	void Update ()
	{
	}

	void OnMouseUpAsButton ()
	{
		if (PlayerPrefs.GetInt ("StartPackNew" + index, 0) == 1) {
			SingletonPopup<DialogConfirm>.Instance.Show (TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue ("msg_have_got_this"));
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Error. Check internet connection!");
			SingletonPopup<DialogConfirm>.Instance.Show (TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue (LocalizationKey.msg_check_internet));
			return;
		}
		// index is passed through to the purchase call.
		InAppManager.Instance.PurchaseProduct (sku, index,IapStatus.StartPack, (shop) => {
			if (shop.success) {
				doneBuy.SetActive (true);
				activeBuy.SetActive (false);
			} else if (!shop.cancel) {
				SingletonPopup<DialogConfirm>.Instance.Show (TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue (LocalizationKey.msg_payment_fail));
			}
		});
	}
}
