using System.Collections.Generic;

namespace AbiClientLib.Data
{
    // What one tournament rank wins.
    public class TournamentReward
    {
        public List<TournamentRewardItem> rewards = new List<TournamentRewardItem>();
    }

    // One prize of a rank: a share of the prize pool in percent, a number of chests or crystals, or ranking score.
    public class TournamentRewardItem
    {
        public RewardType rewardType;
        public float amount;
    }

    public enum RewardType
    {
        PERCENT_GOLD,
        NORMAL_CHEST,
        EPIC_CHEST,
        CRYSTAL,
        SCORE
    }
}
