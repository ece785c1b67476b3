/*
 * What PlayTournament.Play posts to join a tournament, and the server's answer, whose status 0
 * means joined.
 */
namespace AbiClientLib.Data
{
    public class PlayTournamentRequest
    {
        public string id;
        public string nickname;
        public int league;
        public string date;
        public string start;
        public int req;
    }

    public class PlayTournamentResponse
    {
        public int status;
    }
}
