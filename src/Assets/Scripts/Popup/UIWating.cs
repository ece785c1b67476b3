using System;

// The waiting screen over a request; hidden with an error or a result, it tells the player (under the title, if given).
public class UIWating : SingletonPopup<UIWating>
{
	public void Hide(string error, Action callback = null, string title = "")
	{
		// Hidden first; the error dialog then opens.
		Hide();
		if (!string.IsNullOrEmpty(error))
		{
			DialogConfirm.Instance.Show(error, null, null, title);
		}
		// The callback runs whether or not an error was shown.
		if (callback != null)
		{
			callback();
		}
	}
}
