using UnityEngine;

// The player's Arena run: wins up to MAX_WIN while hearts last (a loss costs one). The reward grows with the wins:
// gold below the top, then crystals by the hearts kept.
public class PVPArenaControler
{
	public const int MAX_WIN = 12;
	public const int MAX_HEART = 3;
	public const int GOLD_PER_WIN = 500;
	public const int CRYSTAL_PER_HEART = 10;

	private const string TOTAL_WIN_KEY = "ArenaTotalWin";
	private const string REMAIN_HEART_KEY = "ArenaRemainHeart";

	public int GetTotalWin()
	{
		return PlayerPrefs.GetInt(TOTAL_WIN_KEY, 0);
	}

	public int GetRemainHeart()
	{
		return PlayerPrefs.GetInt(REMAIN_HEART_KEY, MAX_HEART);
	}

	public ArenaReward GetCurrentReward()
	{
		// Wins past MAX_WIN count as MAX_WIN.
		int win = Mathf.Min(GetTotalWin(), MAX_WIN);
		if (win < MAX_WIN)
		{
			// Below the top the gold grows by one step per win: 4 wins pay 500 * 5 = 2500.
			return new ArenaReward(BonusType.Gold, GOLD_PER_WIN * (win + 1));
		}
		// 10 crystals per heart kept. With no heart left it still pays 10.
		return new ArenaReward(BonusType.Crystal, CRYSTAL_PER_HEART * Mathf.Max(GetRemainHeart(), 1));
	}
}

// What an Arena run pays: the currency and the amount.
public class ArenaReward
{
	public BonusType bonusType;
	public int quality;

	public ArenaReward(BonusType bonusType, int quality)
	{
		this.bonusType = bonusType;
		this.quality = quality;
	}
}
