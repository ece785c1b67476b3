namespace AbiClientLib.Data
{
    // A player's result in a tournament as the game's server keeps it: best wave and the match time it took.
    public class TournamentUserScore
    {
        public string id;
        public string nickname;
        public int wave;
        public string maTime;
    }
}
