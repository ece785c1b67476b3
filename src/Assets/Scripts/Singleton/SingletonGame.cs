using UnityEngine;

// A gameplay scene's single instance of T; null where the scene holds none.
public class SingletonGame<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
