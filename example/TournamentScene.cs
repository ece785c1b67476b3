// The tournament: its screen ("Tournament": the state and countdown, players, prize pool, fee, ranking, and the play, claim
// and all-time top buttons) and a tournament run ("LoadingTournament": the gameplay scene in tournament mode, whose waves go
// on without end and whose end dialog is DialogEndTour).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The rows of a ranking: one per rank that wins a reward.
    const int TournamentRanks = 10;

    internal static void RegisterTournament()
    {
        EngineHost.RegisterScene("Tournament", TournamentScreen);
        EngineHost.RegisterScene("LoadingTournament", LoadingTournament);
    }

    static void TournamentScreen()
    {
        Managers();
        new GameObject("EventBackButton").AddComponent<EventBackButton>().type = 1;
        new GameObject("FBManager").AddComponent<FBManager>();
        new GameObject("WaitScene").AddComponent<WaitScene>().objLoading = Ui("Loading", null, false);
        Transform canvas = Ui("Canvas", null).transform;
        Rewards(canvas);
        Popups(canvas);
        Wallet(canvas);

        var screen = Ui("UITournament", canvas).AddComponent<UITournament>();
        Transform t = screen.transform;
        screen.statePanels = System.Enum.GetNames(typeof(EventState)).Select(state => Ui("Panel" + state, t, false)).ToArray();
        screen.txtCountDown = Label("TextCountDown", t);
        screen.txtPlayers = Label("TextPlayers", t);
        screen.txtRewards = Label("TextRewards", t);
        screen.txtFee = Label("TextFee", t);
        screen.txtMyRank = Label("TextMyRank", t);
        screen.rankItems = RankItems("Rank", Ui("Ranking", t).transform);
        screen.btnPlay = Button("BtnPlay", t, screen.ClickPlay);
        screen.btnClaim = Button("BtnClaim", t, screen.ClickClaim, false);
        var login = Ui("PopupLoginFB", canvas, false).AddComponent<PopupLoginFB>();
        Button("BtnLogin", login.transform, login.ClickLogin);
        screen.loginPopup = login.gameObject;
        Button("BtnTop", t, screen.ClickTop);
        screen.topPanel = Ui("TopPanel", t, false);
        screen.topItems = RankItems("Top", screen.topPanel.transform);
        screen.txtTopRank = Label("TextTopRank", screen.topPanel.transform);
        Button("BtnBack", t, screen.ClickBack);
    }

    // A ranking's rows: each shows its rank (its background and top icon for the first three) and the player's name and flag.
    static BaseRankItem[] RankItems(string name, Transform parent)
    {
        var items = new BaseRankItem[TournamentRanks];
        for (int i = 0; i < items.Length; i++)
        {
            var item = Ui(name + (i + 1), parent, false).AddComponent<ArenaTopPlayerItem>();
            item.nickName = Label("TextName", item.transform);
            item.rank = Label("TextRank", item.transform);
            item.background = Ui("Background", item.transform).AddComponent<Image>();
            item.backgrounds = Sprites(4).ToArray();
            item.backgroundList = new Image[0];
            item.backgroundListObj = new GameObject[0];
            item.flagCountry = Ui("Flag", item.transform).AddComponent<Image>();
            item.topIcon = Ui("TopIcon", item.transform).AddComponent<Image>();
            item.topIcons = Sprites(4).ToArray();
            items[i] = item;
        }
        return items;
    }

    // The gameplay scene in tournament mode: three lives, the waves of a level coming round without end (a boss on the tenth,
    // the next campaign boss each time); the run ends when the lives are gone or the tournament stops being played.
    static void LoadingTournament() => Gameplay(gameManager =>
    {
        gameManager.isTournament = true;
        UIGameplay ui = EndlessRun(gameManager, "TournamentLevel");

        var dialog = ui.dialogEndless.AddComponent<DialogEndTour>();
        Transform t = dialog.transform;
        dialog.time = gameManager.timeController;
        dialog.txtWave = Label("TextWave", t);
        dialog.txtTime = Label("TextTime", t);
        dialog.txtHighWave = Label("TextHighWave", t);
        dialog.obHighWave = dialog.txtHighWave.gameObject;
        dialog.obHighWave.AddComponent<RollNumber>().txtNumber = dialog.txtHighWave;
        dialog.ui = Ui("Ui", t, false);
        ui.btnHomeTournament = Button("BtnHomeTournament", t);
    });
}
