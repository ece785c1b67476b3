using UnityEngine;
using UnityEngine.UI;

// Asks the player for the name the clan and the chat show; the clan, which needs the player's id, goes on to the sign-in.
public class UIInputName : SingletonPopup<UIInputName>
{
	public InputField inputName;

	private bool needId = true;

	// Asked by the chat (needId false), which needs the name only.
	public void Show(bool needId)
	{
		this.needId = needId;
		Show();
	}

	private void OnDisable()
	{
		// A plain Show() asks for the id again after this.
		needId = true;
	}

	public void ClickOk()
	{
		string name = inputName.text.Trim();
		// A blank or whitespace-only name leaves the popup open.
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		PlayerPrefs.SetString("NameUser", name);
		GAMESTATE.name = name;
		// needId is read before Hide, since OnDisable resets it to true.
		bool signIn = needId;
		Hide();
		if (signIn)
		{
			SingletonPopup<PopupLoginFB>.Instance.Show();
		}
		else
		{
			ChatHandler.Instance.QuickConnect();
		}
	}
}
