// Stand-in for ExitGames.Client.Photon.DebugLevel (Photon's client library, shared by Photon Chat and PUN): called members only.
namespace ExitGames.Client.Photon
{
    // How serious a message the client hands to DebugReturn is.
    public enum DebugLevel : byte
    {
        ERROR = 1,
        WARNING = 2
    }
}
