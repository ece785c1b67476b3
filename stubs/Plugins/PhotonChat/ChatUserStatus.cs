// Stand-in for Photon Chat's ChatUserStatus (ExitGames.Client.Photon.Chat): the status values friends see, as in the SDK.
namespace ExitGames.Client.Photon.Chat
{
    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Online = 2;
        public const int Playing = 6;
    }
}
