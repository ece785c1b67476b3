using System.Collections.Generic;
using UnityEngine;

public static class MGUtils
{
	public static bool isOnEditor
	{
		get
		{
			return Application.isEditor;
		}
	}

	public static T GetRandomElement<T>(this IList<T> list)
	{
		return list[Random.Range(0, list.Count)];
	}

	public static T GetOrAddComponent<T>(this GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		return component != null ? component : go.AddComponent<T>();
	}
}
