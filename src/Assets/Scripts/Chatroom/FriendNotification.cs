using UnityEngine;
using UnityEngine.UI;

// The count of new messages on a channel's tab, shown until the tab is opened.
public class FriendNotification : MonoBehaviour
{
    public Text txtCount;
    private int count;

    public void Noti()
    {
        count++;
        txtCount.text = count.ToString();
    }

    /// <summary>
    /// The count restarts whenever the badge is hidden.
    /// </summary>
    private void OnDisable()
    {
        count = 0;
    }
}
