using UnityEngine;
using UnityEngine.UI;

// A player's profile from the leaderboard: avatar, best ship and ranks.
public class UIFriendLeaderboard : SingletonPopup<UIFriendLeaderboard>
{
	public Image imgAvatar;

	public Text txtRankGlobal;

	public Text txtRankCountry;

	public User user;

	public bool isMe;

	/// <summary>
	/// The ranks arrive as ready-made text.
	/// </summary>
	public void Show(User user, Sprite avatar, bool isMe, string rankGlobal, string rankCountry)
	{
		this.user = user;
		this.isMe = isMe;
		imgAvatar.sprite = avatar;
		txtRankGlobal.text = rankGlobal;
		txtRankCountry.text = rankCountry;
		Show();
	}
}
