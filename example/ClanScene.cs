// The clan screen ("Clan", opened by DungRequestBehaviour.InitClan): the player's gold, the clan aid buttons (one UiBegClan
// for each kind of aid) and the clan aid popup, the clan requests, and the popups that tell the player how a clan request went.
using System;
using Clan;
using UnityEngine;

public static partial class Scenes
{
    internal static void RegisterClan()
    {
        EngineHost.RegisterScene("Clan", ClanScreen);
    }

    static void ClanScreen()
    {
        Managers();
        HomeButton();
        Transform canvas = Ui("Canvas", null).transform;
        Wallet(canvas);

        var popup = Ui("PopupClanAid", canvas, false).AddComponent<PopupClanAid>();
        popup.txtAskTime = Label("TextAskTime", popup.transform);
        popup.txtAcceptTime = Label("TextAcceptTime", popup.transform);
        Button("BtnClose", popup.transform, popup.Hide);

        Transform aid = Ui("ClanAid", canvas).transform;
        foreach (ClanAidType type in Enum.GetValues(typeof(ClanAidType)))
        {
            var beg = Ui("Beg" + type, aid).AddComponent<UiBegClan>();
            beg.type = type;
            beg.btnBeg = Button("BtnBeg" + type, beg.transform);
            beg.mPopupClanAid = popup;
        }

        // The clan requests the clan screen sends (DungRequestBehaviour makes them on this object).
        var requests = new GameObject("DungRequestBehaviour").AddComponent<DungRequestBehaviour>().gameObject;
        foreach (Type request in new[] { typeof(CreatClan), typeof(ReadClanInfor), typeof(ReadFullClanInfor), typeof(FetchRandomClan),
            typeof(FetchJoinClan), typeof(FethSentJoinClan), typeof(EditClan), typeof(ExpandClan), typeof(KichMember), typeof(LeaveClan),
            typeof(DeleteClan), typeof(DonateClan), typeof(ConsumeClanGold) })
            requests.AddComponent(request);

        Confirm(canvas);
        Ui("UIWating", canvas, false).AddComponent<UIWating>();
    }
}
