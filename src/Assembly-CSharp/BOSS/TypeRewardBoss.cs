// What a boss's chest holds (UIRewardBoss).
public enum TypeRewardBoss
{
    /// <summary>
    /// GOLD and CRYSTAL grant currency on claim; NORMAL and EPIC add chests.
    /// </summary>
    GOLD,
    NORMAL,
    CRYSTAL,
    EPIC
}
