using UnityEngine.UI;

// Tells the player a new version of the game is out.
public class PopupUpdate : SingletonPopup<PopupUpdate>
{
	public Text txtMessage;

	public void Show(string message)
	{
		// The text is set before the popup shows.
		txtMessage.text = message;
		Show();
	}
}
