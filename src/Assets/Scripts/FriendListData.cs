/*
 * Holds a chat friends list and returns each friend's SenderID as a string array, in list order.
 */
using System.Collections.Generic;
using ABIPlugins;

public class FriendListData
{
	public List<ChatUserData> friendsList = new List<ChatUserData> ();

	public string[] FriendListString ()
	{
		string[] arrayString = new string[friendsList.Count];
		for (int i = 0; i < friendsList.Count; i++) {
			arrayString [i] = friendsList [i].SenderID;
		}
		return arrayString;
	}
}
