// The run's switches: the tutorial in progress, and where the global leaderboard comes from.
public class GameContext : TSingleton<GameContext>
{
	public static bool ENABLE_PVELV20 = true;

	public bool isTutorial;

	public bool usingAbiServerForGlobalLeaderboard = true;
}
