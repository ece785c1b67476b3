// Stand-in for Photon Chat's ChatState (ExitGames.Client.Photon.Chat): the states this client passes through.
namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        Disconnecting,
        Disconnected
    }
}
