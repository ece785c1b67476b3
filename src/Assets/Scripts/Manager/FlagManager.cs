using System.Globalization;
using UnityEngine;

// The player's country and the flags shown beside players' names.
public class FlagManager : TSingleton<FlagManager>
{
	private string countryCode;

	// The country the player's address is in; without the lookup's address, the device's region.
	public void LoadData(string url)
	{
		countryCode = PlayerPrefs.GetString("countryCode", RegionInfo.CurrentRegion.TwoLetterISORegionName);
	}

	public string GetMyContryCode()
	{
		if (countryCode == null)
		{
			LoadData(PlayerPrefs.GetString("countryIpUrl", string.Empty));
		}
		return countryCode;
	}

	public Sprite GetCountryFlag(string code)
	{
		return Resources.Load<Sprite>("Flags/" + code.ToLowerInvariant());
	}
}
