using UnityEngine.UI;

// Tells the player the VIP points a purchase brought.
public class DialogGetVipPoint : SingletonPopup<DialogGetVipPoint>
{
	public Text txtVipPoint;

	public void Show(int vipPoint)
	{
		txtVipPoint.text = "+" + vipPoint;
		Show();
	}
}
