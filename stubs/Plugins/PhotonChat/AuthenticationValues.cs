// Stand-in for Photon Chat's AuthenticationValues (ExitGames.Client.Photon.Chat): the user id a client connects as.
namespace ExitGames.Client.Photon.Chat
{
    public class AuthenticationValues
    {
        public string UserId { get; private set; }

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }
    }
}
