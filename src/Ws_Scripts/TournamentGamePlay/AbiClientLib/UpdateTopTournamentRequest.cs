/*
 * What UpdateTopTournament sends with a result, and the answer, whose detail reaches the callback
 * only at status 0.
 */
namespace AbiClientLib.Data
{
    public class UpdateTopTournamentRequest
    {
        public int league;
        public string date;
        public string start;
        public TournamentUserScore userScore;
    }

    public class UpdateTopTournamentResponse : TournamentTopDetail
    {
        public int status;
    }
}
