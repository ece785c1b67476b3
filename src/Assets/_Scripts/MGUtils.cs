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

	/// <summary>The component on the object, or on its children too when inChildren; added to the object when none is found.</summary>
	public static T GetOrAddComponent<T>(this GameObject go, bool inChildren) where T : Component
	{
		T component = inChildren ? go.GetComponentInChildren<T>(true) : go.GetComponent<T>();
		return component != null ? component : go.AddComponent<T>();
	}

	/// <summary>Puts the list's elements in a random order.</summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	/// <summary>A random value between min and max, with a random sign.</summary>
	public static float GetRandomPosOrNeg(float min, float max)
	{
		float value = Random.Range(min, max);
		return Random.value > 0.5f ? value : -value;
	}

	/// <summary>The angle in degrees around Z of the direction from 'from' to 'target' (0 along +X).</summary>
	public static float Get2DRotationToward(Vector3 target, Vector3 from)
	{
		Vector3 dir = target - from;
		return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
	}

	public static bool HasParameter(this Animator animator, string paramName)
	{
		foreach (AnimatorControllerParameter param in animator.parameters)
		{
			if (param.name == paramName)
			{
				return true;
			}
		}
		return false;
	}

	public static void SetEulerAnglesZ(this Transform transform, float z)
	{
		Vector3 angles = transform.eulerAngles;
		angles.z = z;
		transform.eulerAngles = angles;
	}

	public static void SetLocalEulerAnglesZ(this Transform transform, float z)
	{
		Vector3 angles = transform.localEulerAngles;
		angles.z = z;
		transform.localEulerAngles = angles;
	}

	public static void SetLocalPositionY(this Transform transform, float y)
	{
		Vector3 pos = transform.localPosition;
		pos.y = y;
		transform.localPosition = pos;
	}

	/// <summary>Puts the transform on its parent: zero local position and rotation, unit local scale, each if asked.</summary>
	public static void ZeroToParent(this Transform transform, bool position, bool rotation = true, bool scale = true)
	{
		if (position)
		{
			transform.localPosition = Vector3.zero;
		}
		if (rotation)
		{
			transform.localRotation = Quaternion.identity;
		}
		if (scale)
		{
			transform.localScale = Vector3.one;
		}
	}
}
