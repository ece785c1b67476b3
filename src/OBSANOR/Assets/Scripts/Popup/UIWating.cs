using System;

// The waiting screen over a request; hidden with an error, it tells the player.
public class UIWating : SingletonPopup<UIWating>
{
	public void Hide(string error, Action callback)
	{
		Hide();
		if (!string.IsNullOrEmpty(error))
		{
			DialogConfirm.Instance.Show(error, null, null);
		}
		if (callback != null)
		{
			callback();
		}
	}
}
