using UnityEngine.UI;

// Explains the player's combat power, with its total.
public class PanelCPInfo : SingletonPopup<PanelCPInfo>
{
	public Text txtCP;

	public void Show()
	{
		txtCP.text = new CombatPowerManager().CalculateTotalCP().ToString("n0");
		Show(null);
	}
}
