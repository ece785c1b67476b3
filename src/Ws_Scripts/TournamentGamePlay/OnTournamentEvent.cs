// Called when a tournament starts, starts giving out its rewards, or ends.
public delegate void OnTournamentEvent(EventFireState state);

// Called when the tournament's state is known, with what the tournament screen shows (null when no tournament runs).
public delegate void OnTournamentStateChange(EventState state, UITourInfo tourInfo);
