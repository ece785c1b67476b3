using System.Collections.Generic;

// What the tournament screen shows: players, prize pool, entry fee, prize currency, level needed, ranking and rank rewards.
public class UITourInfo
{
    public int players;
    public int rewards;
    public int req;
    public BonusType bonusType;
    public int level;
    public List<PlayerInfo> playerInfos;
    public List<RewardInfo> rewardInfos;

    public UITourInfo(int players, int rewards, int req, BonusType bonusType, int level, List<PlayerInfo> playerInfos, List<RewardInfo> rewardInfos)
    {
        this.players = players;
        this.rewards = rewards;
        this.req = req;
        this.bonusType = bonusType;
        this.level = level;
        this.playerInfos = playerInfos;
        this.rewardInfos = rewardInfos;
    }
}
