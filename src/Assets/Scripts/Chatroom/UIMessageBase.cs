using UnityEngine;

// An item of a chat channel's list: who sent it, and whether it is an emotion (which stands alone).
public class UIMessageBase : MonoBehaviour
{
    public ChatUserData info;
    public bool isEmotionMsg;

    public bool IsOfType<T>() where T : UIMessageBase
    {
        // Also true for subclasses of T.
        return this is T;
    }

    // Takes the item off the list.
    public void Delete()
    {
        // Destroys the item's whole GameObject.
        Destroy(gameObject);
    }
}
