/*
 * ShowLoading and HideLoading toggle objLoading and skip it when unset. LoadScene shows it first,
 * then asks SceneManager for the scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// Loads scenes behind the loading screen.
public class WaitScene : Singleton<WaitScene>
{
	public GameObject objLoading;

	public void LoadScene(string sceneName)
	{
		ShowLoading();
		SceneManager.LoadScene(sceneName);
	}

	public void ShowLoading()
	{
		if (objLoading != null)
		{
			objLoading.SetActive(true);
		}
	}

	public void HideLoading()
	{
		if (objLoading != null)
		{
			objLoading.SetActive(false);
		}
	}
}
