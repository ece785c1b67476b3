using UnityEngine;

// A row of the Arena's top players: the rank, background and top icon of BaseRankItem, with the player's nickname and country flag.
public class ArenaTopPlayerItem : BaseRankItem
{
	public override void SetData (UserBase data, RewardInfo rewardInfos, int _rank)
	{
		// BaseRankItem's part goes first; this row adds only the nickname over it.
		base.SetData (data, rewardInfos, _rank);
		nickName.text = data.nickname;
	}

	public void ChangeFlagCountry (string countryCode)
	{
		flagCountry.sprite = FlagManager.Instance.GetCountryFlag (countryCode);
	}
}
