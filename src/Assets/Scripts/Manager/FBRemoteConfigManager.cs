/*
 * Answers the game's remote-config lookups from a fixed table of strings keyed by RemoteConfigKey,
 * and parses a value as bool, int or float on each read. InitRemoteConfig runs its callback before
 * returning, so callers waiting on it go on at once. IsSpendUserGroup reads the player's encoded
 * VIP points instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

// The game's remote config. Firebase Remote Config is a service that is not rebuilt: the values are the code's defaults.
public class FBRemoteConfigManager : TSingleton<FBRemoteConfigManager>
{
	/// <summary>
	/// Each RemoteConfigKey member has an entry here, so the lookups below find it; a key left out
	/// would make values[key] throw KeyNotFoundException.
	/// </summary>
	private readonly Dictionary<RemoteConfigKey, string> values = new Dictionary<RemoteConfigKey, string>
	{
		{ RemoteConfigKey.active_one_time_offer, "false" },
		{ RemoteConfigKey.first_starter_pack_price, "1" },
		{ RemoteConfigKey.first_crystal_price, "1" },
		{ RemoteConfigKey.rate_recommend_popup, "3" },
		{ RemoteConfigKey.starter_pack_group, "1" },
		{ RemoteConfigKey.starter_pack1_type, "1" },
		{ RemoteConfigKey.slow_motion_ratio, "0.1" },
		{ RemoteConfigKey.show_ads_handler, string.Empty },
		{ RemoteConfigKey.spend_users_gold_index, "1" },
		{ RemoteConfigKey.not_spend_users_gold_index, "1" },
		{ RemoteConfigKey.spend_users_get_crystal_percent, "0.1" },
		{ RemoteConfigKey.not_spend_users_get_crystal_percent, "0.1" },
		{ RemoteConfigKey.spend_users_get_crystal_downrate, "1" },
		{ RemoteConfigKey.not_spend_users_get_crystal_downrate, "1" }
	};

	public void InitRemoteConfig(Action completed)
	{
		if (completed != null)
		{
			completed();
		}
	}

	public string GetStringValue(RemoteConfigKey key)
	{
		return values[key];
	}

	public bool GetBoolValue(RemoteConfigKey key)
	{
		// Only "true" or "false" in any letter case parse; show_ads_handler's empty string would
		// throw FormatException if read as bool, int or float.
		return bool.Parse(values[key]);
	}

	public int GetIntValue(RemoteConfigKey key)
	{
		return int.Parse(values[key], CultureInfo.InvariantCulture);
	}

	public float GetFloatValue(RemoteConfigKey key)
	{
		// Invariant culture makes "0.1" parse with a dot even where the device's locale writes
		// decimals with a comma.
		return float.Parse(values[key], CultureInfo.InvariantCulture);
	}

	// Whether the player has bought something in the store: VIP points come only with purchases.
	public bool IsSpendUserGroup()
	{
		return DecodeData.Get(GAMESTATE.VIP_POINT, 0) > 0;
	}
}

public enum RemoteConfigKey
{
	active_one_time_offer,
	first_starter_pack_price,
	first_crystal_price,
	rate_recommend_popup,
	starter_pack_group,
	starter_pack1_type,
	slow_motion_ratio,
	show_ads_handler,
	spend_users_gold_index,
	not_spend_users_gold_index,
	spend_users_get_crystal_percent,
	not_spend_users_get_crystal_percent,
	spend_users_get_crystal_downrate,
	not_spend_users_get_crystal_downrate
}
