using System.Collections.Generic;
using UnityEngine;

// Keeps the popups that are showing, the top one last, and makes the popups the game opens ready ahead of time.
public class PopupManager : Singleton<PopupManager>
{
	public GameObject[] popupPrefabs = new GameObject[0];

	public Stack<PopupBase> popupStacks = new Stack<PopupBase>();

	public void Preload()
	{
		foreach (GameObject prefab in popupPrefabs)
		{
			GameObject popup = Instantiate(prefab, transform);
			popup.SetActive(false);
		}
		popupPrefabs = new GameObject[0];
	}
}
