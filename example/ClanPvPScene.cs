// The clan PvP screen ("ClanPvP"): the clan PvP requests (challenges, matches, turns and history), the clan PvP chat
// with its private conversation, and the clan PvP room (ClanRoomManager) made from it; the popups that tell the player
// how it went. "LoadingClanEndLessMulti", the clan PvP game scene, is PvPScene.cs's 1v1 game.
using UnityEngine;

public static partial class Scenes
{
    internal static void RegisterClanPvP()
    {
        EngineHost.RegisterScene("ClanPvP", ClanPvPScreen);
    }

    static void ClanPvPScreen()
    {
        Managers();
        Transform canvas = Ui("Canvas", null).transform;
        Wallet(canvas);

        var requests = new GameObject("ClanPvPRequests");
        requests.AddComponent<SendClanPvP>();
        requests.AddComponent<FetchSentClanPvP>();
        requests.AddComponent<FetchReceivedClanPvP>();
        requests.AddComponent<CancelSentClanPvP>();
        requests.AddComponent<ApproveClanPvP>();
        requests.AddComponent<ReadClanPvPInfor>();
        requests.AddComponent<BeginClanPvP>();
        requests.AddComponent<StoreClanPvPHistory>();
        requests.AddComponent<ReadClanPvPHistory>();

        var chat = Ui("ClanPvPChat", canvas).AddComponent<ClanPvPChat>();
        chat.privateMessage = Ui("PrivateMessage", chat.transform).AddComponent<ClanPvPPrivateMessage>();
        chat.privateMessage.WaitingJoinRoom = Ui("WaitingJoinRoom", chat.privateMessage.transform, false);
        new GameObject("ClanRoomManager").AddComponent<ClanRoomManager>();

        Confirm(canvas);
        Ui("UIWating", canvas, false).AddComponent<UIWating>();
    }
}
