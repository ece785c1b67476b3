/*
 * Looks up display texts by key, loading the whole English JSON table into a dictionary on the
 * first lookup. Enum keys are looked up by their names, a missing key comes back unchanged, and
 * any arguments are filled in with string.Format.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Localization
{
	// The game's texts, from the table Resources/Localization/English; a key the table lacks is shown as it is.
	public class LocalizationManager : TSingleton<LocalizationManager>
	{
		private Dictionary<string, string> texts;

		public string GetLocalizedValue(LocalizationKey key, params object[] args)
		{
			return GetLocalizedValue(key.ToString(), args);
		}

		public string GetLocalizedValue(string key, params object[] args)
		{
			if (texts == null)
			{
				Load();
			}
			string text;
			if (!texts.TryGetValue(key, out text))
			{
				return key;
			}
			// With no arguments the text comes back raw, so its braces are left alone; with
			// arguments, "Wave {0}" and 3 give "Wave 3".
			return args == null || args.Length == 0 ? text : string.Format(text, args);
		}

		private void Load()
		{
			texts = new Dictionary<string, string>();
			TextAsset table = Resources.Load<TextAsset>("Localization/English");
			JsonData data = JsonMapper.ToObject(table.text);
			for (int i = 0; i < data.Count; i++)
			{
				texts[data.GetKeyByIndex(i)] = data[i].ToString();
			}
		}
	}
}
