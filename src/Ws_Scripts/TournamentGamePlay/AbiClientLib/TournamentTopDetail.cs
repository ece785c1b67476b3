using System.Collections.Generic;

namespace AbiClientLib.Data
{
    // The game's server's answer to a tournament result: players joined, prize pool, and the results by rank (null when none came).
    public class TournamentTopDetail
    {
        public int rewards;
        public int players;
        public List<TournamentUserScore> records;
    }
}
