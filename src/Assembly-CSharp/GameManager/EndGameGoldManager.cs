using System.Collections;

// The gold the end of a game pays. A campaign level pays by its number and difficulty (normal, hard, crazy), a boss by
// its number and difficulty; a replay pays that divided by times (1 for the first win). VIP adds 5% a level.
// Endless pays by the waves passed, and each boss passed pays as a campaign boss (by its campaign level) at normal.
public class EndGameGoldManager
{
    public const int LEVEL_GOLD = 300;
    public const int LEVEL_GOLD_STEP = 50;
    public const int BOSS_GOLD = 1000;
    public const int BOSS_GOLD_STEP = 500;
    public const int ENDLESS_WAVE_GOLD = 30;
    public const int VIP_PERCENT = 5;

    /// <summary>
    /// difficulty indexes this table, so only 0 to 2 are valid.
    /// </summary>
    private static readonly float[] DIFFICULTY_MULT = new float[] { 1f, 1.5f, 2f };

    public int LevelToGoldReward(int level, int difficulty, int times)
    {
        // Level 5 at hard pays (300 + 5 * 50) * 1.5 = 825. A replay with times 10 pays 82, because
        // the result is truncated.
        return (int)((LEVEL_GOLD + LEVEL_GOLD_STEP * level) * DIFFICULTY_MULT[difficulty] / times);
    }

    public int LevelBossToGoldReward(int boss, int times, int difficulty)
    {
        return (int)((BOSS_GOLD + BOSS_GOLD_STEP * boss) * DIFFICULTY_MULT[difficulty] / times);
    }

    public int CampainGoldBossReward(int level, int difficulty, int times, int vip)
    {
        // level / 4 is the boss number, so level 8 gives boss 2, worth 2000 at normal.
        return AddVip(LevelBossToGoldReward(level / 4, times, difficulty), vip);
    }

    // The level's gold and, on a boss level (every fourth), the boss's.
    public int TotalCampainGoldReward(int level, int difficulty, int times, int vip)
    {
        int gold = AddVip(LevelToGoldReward(level, difficulty, times), vip);
        if (level % 4 == 0)
        {
            gold += CampainGoldBossReward(level, difficulty, times, vip);
        }
        return gold;
    }

    // The waves passed (those before the wave reached) and the bosses passed.
    public int TotalEndlessGoldReward(int wave, ArrayList passedBosses)
    {
        // Wave 1 pays no wave gold, and wave 11 pays 300.
        return ENDLESS_WAVE_GOLD * (wave - 1) + EndlessGoldBossReward(passedBosses);
    }

    // passedBosses holds each boss's campaign level.
    public int EndlessGoldBossReward(ArrayList passedBosses)
    {
        int gold = 0;
        foreach (object idBoss in passedBosses)
        {
            gold += LevelBossToGoldReward((int)idBoss / 4, 1, 0);
        }
        return gold;
    }

    private int AddVip(int gold, int vip)
    {
        // VIP 3 adds 15% in integer maths: 825 + 12375 / 100 = 948.
        return gold + gold * VIP_PERCENT * vip / 100;
    }
}
