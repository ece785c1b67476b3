using System;
using UnityEngine;

// Ints kept in PlayerPrefs in an encoded form, so that the prefs file does not hold the plain value.
public static class DecodeData
{
	public static int Get(string key)
	{
		return Get(key, 0);
	}

	public static int Get(string key, int defaultValue)
	{
		string text = PlayerPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(text))
		{
			return defaultValue;
		}
		try
		{
			byte[] bytes = Convert.FromBase64String(text);
			return bytes.Length == 4 ? BitConverter.ToInt32(bytes, 0) ^ Mask(key) : defaultValue;
		}
		catch (FormatException)
		{
			return defaultValue;
		}
	}

	public static void Set(string key, int value)
	{
		PlayerPrefs.SetString(key, Convert.ToBase64String(BitConverter.GetBytes(value ^ Mask(key))));
	}

	private static int Mask(string key)
	{
		int mask = 0x5A3C96E1;
		foreach (char c in key)
		{
			mask = mask * 31 + c;
		}
		return mask;
	}
}
