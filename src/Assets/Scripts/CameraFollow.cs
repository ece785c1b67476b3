/*
 * Camera helper: Start resets timeScale to 1 and sets the NewGame flag, and ShakeCamera shakes for
 * one second at strength 0.5 and makes the player invisible.
 */
using UnityEngine;
using ABIPlugins;
using DG.Tweening;

public class CameraFollow : MonoBehaviour {

	Transform mTransform;
	public bool resetData;
	bool succsess  = false;

	void Awake()
	{
		mTransform = transform;
	}

	void Start()
	{
		Time.timeScale = 1;
		if (PlayerPrefs.GetInt ("NewGame", 0) == 0) {
			PlayerPrefs.SetInt ("NewGame", 1);
		}
	}

	public void ShakeCamera()
	{
		mTransform.DOShakePosition (1, 0.5f, 10, 90, false);
		Player.Instance.Invisiable ();
	}
		

	void ResetAllData()
	{
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.SetInt ("Begin", 1);
	}
}
