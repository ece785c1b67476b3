using UnityEngine;

// A PvP service kept for the whole run: found, or made once and kept across scene loads.
public class PvPSington<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(instance.gameObject);
				}
			}
			return instance;
		}
	}
}
