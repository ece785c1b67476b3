// Where contributed clan points come from.
public enum ClanPointSupply
{
    /// <summary>
    /// Sent as ContributeClanPointRequest.supply; renaming or reordering members changes what the
    /// server receives.
    /// </summary>
    DailyQuest,
    PvP
}
