/*
 * Saves the input field's text to PlayerPrefs under "photonVersion" whenever OnValueChange is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotonVersion : MonoBehaviour
{
	public InputField inputCode;

	public void OnValueChange()
	{
		PlayerPrefs.SetString("photonVersion", this.inputCode.text);
	}
}
