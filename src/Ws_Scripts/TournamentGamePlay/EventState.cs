// Where a tournament stands against the clock: before its start, in play, giving out its rewards, or over.
public enum EventState
{
    Coming,
    OnGoing,
    OnRewarding,
    Ended
}

// The moments of a tournament that its countdowns announce.
public enum EventFireState
{
    StartTournament,
    EndTournament,
    StartReward
}
