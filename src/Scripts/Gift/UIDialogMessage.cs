using UnityEngine.UI;

// Shows a message the game server left for the player.
public class UIDialogMessage : SingletonPopup<UIDialogMessage>
{
	public Text txtContent;

	public void Show(string content)
	{
		txtContent.text = content;
		Show();
	}
}
