/*
 * Keeps a username input field in step with the saved "NameUser" preference, which
 * ChatHandler.QuickConnect reads.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChatHomeManager : MonoBehaviour
{

    public InputField inputFieldUsername;
    void Awake()
    {
        string userName = PlayerPrefs.GetString("NameUser", string.Empty);
        if (!string.IsNullOrEmpty(userName))
        {
            inputFieldUsername.text = userName;
        }
    }
    /// <summary>
    /// Saves only a non-empty name; it does not start a connection.
    /// </summary>
    public void OnClickConnect()
    {
        if (!string.IsNullOrEmpty(inputFieldUsername.text))
        {
            PlayerPrefs.SetString("NameUser", inputFieldUsername.text);
        }
    }
}
