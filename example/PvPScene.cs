// PvP: the waiting room ("PvPRoom", RoomManager, or PVPTeamRoomManager for a 2v2 match) with a profile per player of
// the match, the PvP games ("LoadingEndLessMulti", "Loading4PlayerGame", "Loading4PlayerTeamGame", and the clan 1v1
// "LoadingClanEndLessMulti") with their end dialogs (MultiDialogWinLose) and a row per player (PVPPlayerInGame), the
// Arena's ranking ("PvPRanking"), and what the endless screen adds for PvP: the mode buttons and quick-play popups.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    internal static void RegisterPvP()
    {
        // The room is registered under the handler's own constant, so this name and the one the
        // handler loads are the same string.
        EngineHost.RegisterScene(PvPGameFlowHandler.ROOM_SCENE, PvPRoom);
        // Each game scene passes its player count and team flag to the one PvPGame builder. Only
        // "Loading4PlayerTeamGame" sets team to true.
        EngineHost.RegisterScene("LoadingEndLessMulti", () => PvPGame(2, false));
        // The clan 1v1 is built exactly like the plain 1v1: two players and no team.
        EngineHost.RegisterScene("LoadingClanEndLessMulti", () => PvPGame(2, false));
        EngineHost.RegisterScene("Loading4PlayerGame", () => PvPGame(4, false));
        EngineHost.RegisterScene("Loading4PlayerTeamGame", () => PvPGame(4, true));
        EngineHost.RegisterScene("PvPRanking", PvPRanking);
    }

    // The room of the match the handler entered: as many profiles as the match has players.
    static void PvPRoom()
    {
        Managers();
        // The Loading object is made inactive and handed to WaitScene, which is left to decide
        // when to show it.
        new GameObject("WaitScene").AddComponent<WaitScene>().objLoading = Ui("Loading", null, false);
        Transform canvas = Ui("Canvas", null).transform;
        Popups(canvas);
        Wallet(canvas);

        // The room reads the config of the match the handler already entered, so
        // PvPGameFlowHandler.Instance and its Config must be set before this scene loads, or this
        // line throws.
        PvPGameConfig config = PvPGameFlowHandler.Instance.Config;
        // Both the 2v2 and the 2v2 Super types count as team matches, and every other type gets
        // the plain RoomManager.
        bool team = config.pvpType == PVPType.PvP2vs2 || config.pvpType == PVPType.PvP2vs2Super;
        // The room object starts inactive, so every field below is filled in before its components
        // wake when the object is activated at the end.
        var roomObject = Ui("RoomManager", canvas, false);
        // The team manager is stored in a RoomManager variable, so all the assignments below apply
        // to either kind.
        RoomManager room = team ? roomObject.AddComponent<PVPTeamRoomManager>() : roomObject.AddComponent<RoomManager>();
        room.isPvPTeam = team;
        room.sprLeague = Sprites(6).ToArray();
        // The profile array always has at least two slots: a maxPlayer of 0 or 1 gives 2, and a
        // maxPlayer of 4 gives 4.
        room.playerProfiles = new PvPPlayerProfile[Mathf.Max(config.maxPlayer, 2)];
        for (int i = 0; i < room.playerProfiles.Length; i++)
        {
            var profile = Ui("Profile" + i, roomObject.transform).AddComponent<PvPPlayerProfile>();
            profile.avata = Images("Avatar", profile.transform, 40);
            profile.flag = Images("Flag", profile.transform, 4);
            profile.rankLayout = Images("RankLayout", profile.transform, 12);
            profile.medal = Images("Medal", profile.transform, 12);
            // Each profile has three stars, and each star picks between two sprites.
            profile.stars = new ImageChange[3];
            for (int s = 0; s < profile.stars.Length; s++) profile.stars[s] = Images("Star" + s, profile.transform, 2);
            profile.nickname = Label("TextName", profile.transform);
            profile.cp = Label("TextCP", profile.transform);
            profile.pvpPoint = Label("TextPoint", profile.transform);
            room.playerProfiles[i] = profile;
        }
        room.winPoint = Label("TextWinPoint", roomObject.transform);
        room.losePoint = Label("TextLosePoint", roomObject.transform);
        room.roomCode = Label("TextRoomCode", roomObject.transform);
        room.countDownText = Label("TextCountDown", roomObject.transform);
        // The start-of-game countdown text begins hidden, unlike the room countdown above it.
        room.countDownStartGameText = Label("TextCountDownStart", roomObject.transform, false);
        room.betAmount = Label("TextBet", roomObject.transform);
        room.betIcon = Images("BetIcon", roomObject.transform, 2);
        Button leave = Button("BtnLeave", roomObject.transform);
        // The listener is a ButtonController added to the button's own object, so leaving the room
        // needs no other object in the scene.
        leave.onClick.AddListener(leave.gameObject.AddComponent<ButtonController>().LeaveRoom4PvP);
        room.leaveButton = leave.gameObject;
        // The group with a room code and the group without one both start hidden. The Invite
        // button lives inside the room code group.
        room.roomCodeUIGroup = Ui("RoomCodeGroup", roomObject.transform, false);
        room.Invite = Button("BtnInvite", room.roomCodeUIGroup.transform);
        room.noRoomCodeUIGroup = Ui("NoRoomCodeGroup", roomObject.transform, false);
        // Activation comes last, once the profiles, labels and groups are all assigned.
        roomObject.SetActive(true);
    }

    // A PvP game: an endless run with the level data of the room, ending in the PvP end dialogs, with a row per player.
    static void PvPGame(int players, bool team) => Gameplay(gameManager =>
    {
        // Only a count of 2 sets multiPlayer and only 4 sets fourPvP, so any other count leaves
        // both false.
        gameManager.multiPlayer = players == 2;
        gameManager.fourPvP = players == 4;
        gameManager.pvpTeam = team;
        UIGameplay ui = EndlessRun(gameManager, "EndlessLevel");
        // The chained assignment gives one button to both the gameplay UI and the win dialog's
        // replayBtn. It needs dialogWin to already carry the MultiDialogWinLose that the end
        // builder below adds; otherwise GetComponent returns null and the assignment throws.
        ui.btnReplayPVPWin = ui.dialogWin.GetComponent<MultiDialogWinLose>().replayBtn = Button("BtnReplayPVPWin", ui.dialogWin.transform);
        ui.btnRefindWin = Button("BtnRefindWin", ui.dialogWin.transform);
        // The lose dialog follows the same pattern, with its own replay button shared by the UI
        // and its MultiDialogWinLose.
        ui.btnReplayPVPLose = ui.dialogLose.GetComponent<MultiDialogWinLose>().replayBtn = Button("BtnReplayPVPLose", ui.dialogLose.transform);
        ui.btnRefindLose = Button("BtnRefindLose", ui.dialogLose.transform);

        // A random-ship match starts with the player's ships on show in turn where the ship will fly, until the one
        // the match gave.
        var random = Obj("RandomShip", null, false).AddComponent<RandomShip>();
        // The ship display is placed where the player starts, so the ships are shown in the spot
        // the player's ship will fly from.
        random.transform.position = gameManager.player.transform.position;
        random.ships = new GameObject[10];
        // There are ten ships, named Ship1 to Ship10, and each starts hidden.
        for (int i = 0; i < random.ships.Length; i++) random.ships[i] = Obj("Ship" + (i + 1), random.transform, false);
        gameManager.player.GetComponent<Player>().randomShip = random;

        // One row is built per player, which gives 2 rows for a 1v1 and 4 for either four-player
        // game.
        Transform rows = Ui("PvPPlayers", ui.transform).transform;
        for (int i = 0; i < players; i++)
        {
            var row = Ui("PvPPlayer" + i, rows).AddComponent<PVPPlayerInGame>();
            row.imgChange = Ui("Ships", row.transform).AddComponent<ImageChange>();
            // The ship picture of each row chooses among 40 sprites.
            row.imgChange.listSprite = Sprites(40).ToArray();
            row.shipIcon = Ui("ShipIcon", row.transform).AddComponent<Image>();
            row.lifes = new GameObject[3];
            // Each row has three life objects, Life0 to Life2.
            for (int l = 0; l < row.lifes.Length; l++) row.lifes[l] = Ui("Life" + l, row.transform);
            row.wave = Label("TextWave", row.transform);
            row.waveTime = Label("TextTime", row.transform);
            row.nickname = Label("TextName", row.transform);
            // The waiting label starts hidden, and only its GameObject is kept. Its text is set
            // here, once for every row.
            row.watingText = Label("TextWaiting", row.transform, false).gameObject;
            row.watingText.GetComponent<Text>().text = "Waiting...";
        }
    }, (end, isWin, time) =>
    {
        // The end builder receives the end dialog's object and the win flag, and records the flag
        // and the team flag on the result component.
        var result = end.AddComponent<MultiDialogWinLose>();
        result.isWin = isWin;
        result.isPvPTeam = team;
        Transform t = end.transform;
        result.totalPoint = Label("TextTotalPoint", t);
        result.wave = Label("TextWave", t);
        result.gold = Label("TextMatchTime", t);
        result.award = Label("TextAward", t);
        result.bonusPoint = Label("TextBonusPoint", t);
        result.awardIcon = Images("AwardIcon", t, 2);
        result.normalGroup = Ui("NormalGroup", t, false);
        result.testBug = Ui("TestBug", t, false);
    });

    // The Arena's ranking: its top players from the server, and the reward of the player's run.
    static void PvPRanking()
    {
        Managers();
        HomeButton();
        new GameObject("WaitScene").AddComponent<WaitScene>().objLoading = Ui("Loading", null, false);
        Transform canvas = Ui("Canvas", null).transform;
        Popups(canvas);

        // The board starts inactive, so both of its components are added and Content is filled
        // before it wakes at activation.
        var board = Ui("ArenaLeaderBoard", canvas, false);
        board.AddComponent<BraroTo.ReadTopPvPArenaBehaviour>();
        var leaderBoard = board.AddComponent<ArenaLeaderBoard>();
        leaderBoard.Content = Ui("Content", board.transform).transform;
        // Ten rank items are made, named Rank1 to Rank10. Each gets four background sprites and
        // four top-icon sprites.
        for (int i = 0; i < 10; i++)
        {
            var item = Ui("Rank" + (i + 1), leaderBoard.Content).AddComponent<ArenaTopPlayerItem>();
            item.nickName = Label("TextName", item.transform);
            item.rank = Label("TextRank", item.transform);
            item.flagCountry = Ui("Flag", item.transform).AddComponent<Image>();
            item.backgrounds = Sprites(4).ToArray();
            item.topIcons = Sprites(4).ToArray();
        }
        board.SetActive(true);

        // The reward manager is created inactive and activated only after its gold and crystal
        // labels are set.
        var reward = Ui("ArenaRewardManager", canvas, false).AddComponent<ArenaRewardManager>();
        reward.goldReward = Label("TextGold", Ui("Gold", reward.transform).transform);
        reward.crystalsReward = Label("TextCrystal", Ui("Crystal", reward.transform).transform);
        reward.gameObject.SetActive(true);

        var rewardItem = Ui("ArenaRewardItem", canvas).AddComponent<ArenaRewardItem>();
        rewardItem.index = Label("TextIndex", rewardItem.transform);
        rewardItem.reward = Label("TextReward", rewardItem.transform);
        rewardItem.iconGold = Images("IconGold", rewardItem.transform, 2);
        rewardItem.claimButton = Button("BtnClaim", rewardItem.transform);
        rewardItem.backgroundChange = Images("Background", rewardItem.transform, 4);
        // The background Image is the one that Images added to the same object, so the image and
        // its sprite changer share a GameObject.
        rewardItem.background = rewardItem.backgroundChange.GetComponent<Image>();
        rewardItem.rewardLayouGroup = Ui("Rewards", rewardItem.transform).AddComponent<HorizontalLayoutGroup>();
        rewardItem.remainHearts = new GameObject[3];
        // Three heart objects start hidden.
        for (int i = 0; i < 3; i++) rewardItem.remainHearts[i] = Ui("Heart" + i, rewardItem.transform, false);
    }

    // The endless screen's PvP part: the mode buttons, locked below their level, combat power or first 1v1, and the
    // quick-play popups they open.
    internal static void PvPModes(Transform canvas)
    {
        var quick1 = Ui("UIQuickPlay1vs1", canvas, false).AddComponent<UIQuickPlay1vs1>();
        quick1.groupPositions = new Transform[6];
        // The 1v1 popup has six position transforms, Position0 to Position5.
        for (int i = 0; i < 6; i++) quick1.groupPositions[i] = Ui("Position" + i, quick1.transform).transform;
        quick1.btnGold1000 = Button("BtnGold1000", quick1.transform);
        quick1.btnGold3000 = Button("BtnGold3000", quick1.transform);
        quick1.btnGold5000 = Button("BtnGold10000", quick1.transform);
        quick1.btnGold20k = Button("BtnGold20000", quick1.transform);
        quick1.btnCrystal4 = Button("BtnCrystal4", quick1.transform);
        quick1.btnCrystal7 = Button("BtnCrystal7", quick1.transform);
        // The two button groups share transforms. The 3000 button, the button named BtnGold10000
        // and the 4-crystal button belong to both groups.
        quick1.group1Buttons = new[] { quick1.btnGold1000.transform, quick1.btnGold3000.transform, quick1.btnGold5000.transform, quick1.btnCrystal4.transform };
        quick1.group2Buttons = new[] { quick1.btnGold3000.transform, quick1.btnGold5000.transform, quick1.btnGold20k.transform, quick1.btnCrystal4.transform, quick1.btnCrystal7.transform };
        (quick1.txtTittle, quick1.btnClose, quick1.btnHelp, quick1.btnHelpOK) = QuickPlayFrame(quick1.transform);

        // The 1v3 and 2v2 popups are built the same way: three buttons plus the shared frame, each
        // starting hidden.
        var quick3 = Ui("UIQuickPlay1vs3", canvas, false).AddComponent<UIQuickPlay1vs3>();
        quick3.btnGold20000 = Button("BtnGold20000", quick3.transform);
        quick3.btnCrystal2 = Button("BtnCrystal2", quick3.transform);
        quick3.btnCrystal7 = Button("BtnCrystal7", quick3.transform);
        (quick3.txtTitle, quick3.btnClose, quick3.btnHelp, quick3.btnHelpOK) = QuickPlayFrame(quick3.transform);
        var quick2 = Ui("UIQickPlay2vs2", canvas, false).AddComponent<UIQickPlay2vs2>();
        quick2.btnGold20000 = Button("BtnGold20000", quick2.transform);
        quick2.btnCrystal2 = Button("BtnCrystal2", quick2.transform);
        quick2.btnCrystal7 = Button("BtnCrystal7", quick2.transform);
        (quick2.txtTitle, quick2.btnClose, quick2.btnHelp, quick2.btnHelpOK) = QuickPlayFrame(quick2.transform);

        // Btn1vs1 and BtnCreateRoom open the same 1v1 popup; Show gets false here and true for
        // create room. Both unlock at level 4 without a first 1v1.
        ModeButton("Btn1vs1", canvas, () => UIQuickPlay1vs1.Instance.Show(false), false, 0, 4);
        ModeButton("BtnCreateRoom", canvas, () => UIQuickPlay1vs1.Instance.Show(true), false, 0, 4);
        // Btn1vs3 and Btn2vs2 need a finished first 1v1 and level 8. All four mode buttons pass 0
        // for combat power.
        ModeButton("Btn1vs3", canvas, () => UIQuickPlay1vs3.Instance.Show(), true, 0, 8);
        ModeButton("Btn2vs2", canvas, () => UIQickPlay2vs2.Instance.Show(), true, 0, 8);
    }

    // An image whose sprite is picked from a list of n.
    static ImageChange Images(string name, Transform parent, int n)
    {
        // The object gets an Image first, so the ImageChange added next has an image on its own
        // object to set.
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        var change = go.AddComponent<ImageChange>();
        // Sprites(n) supplies the n sprites to choose from; for example, n of 2 gives a two-sprite
        // list.
        change.listSprite = Sprites(n).ToArray();
        return change;
    }

    // A quick-play popup's title, close button, and help button with the help's OK.
    static (Text, Button, Button, Button) QuickPlayFrame(Transform popup) =>
        (Label("TextTitle", popup), Button("BtnClose", popup), Button("BtnHelp", popup), Button("BtnHelpOK", popup));

    /// <summary>
    /// The mode button is built inactive, its lock rules are attached, and then it is activated.
    /// PVPModeVisible therefore starts with its conditions and Lock object already set.
    /// </summary>
    static void ModeButton(string name, Transform canvas, UnityEngine.Events.UnityAction onClick, bool after1vs1, int cp, int level)
    {
        Button button = Button(name, canvas, onClick, false);
        var mode = button.gameObject.AddComponent<PVPModeVisible>();
        mode.pvp1vs1Condition = after1vs1;
        mode.cPCondition = cp;
        mode.levelCondition = level;
        // The Lock child starts hidden, under the button itself.
        mode.lockState = Ui("Lock", button.transform, false);
        button.gameObject.SetActive(true);
    }
}
