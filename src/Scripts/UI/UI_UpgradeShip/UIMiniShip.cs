using UnityEngine;
using UnityEngine.UI;

// The upgrade screen's drone panel: the drone tickets the player holds.
public class UIMiniShip : MonoBehaviour
{
	public static UIMiniShip instance;

	public Text txtTicket;

	private void Awake()
	{
		instance = this;
	}

	public void SetInfo()
	{
		txtTicket.text = Singleton<ItemManager>.Instance.GetTicketMiniship().ToString();
	}
}
