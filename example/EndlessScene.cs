// Endless mode and the event: the endless screen with its leaderboard ("EndLessChose"), an endless run ("LoadingEndLess"),
// an event level with the event's screen ("Event") and the event's level prefabs, and the home screen's event buttons.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The event's levels (DataEvent/Level1..20), ten waves each, a boss every fourth.
    const int EventLevels = 20;

    // The event's packs (ExchangeAward.task 1..10) and their prices in event coins.
    static readonly int[] EventPackCosts = { 1000, 2000, 3000, 4000, 5000, 6000, 10000, 20000, 30000, 50000 };

    internal static void RegisterEndless()
    {
        EngineHost.RegisterScene("EndLessChose", EndLessChose);
        EngineHost.RegisterScene("EndlessChose", EndLessChose);
        EngineHost.RegisterScene("LoadingEndLess", LoadingEndLess);
        EngineHost.RegisterScene("Event", EventLevel);
        for (int i = 1; i <= EventLevels; i++)
        {
            int level = i;
            EngineHost.RegisterPrefab("DataEvent/Level" + level, () => LevelPrefab(level, 10));
        }
    }

    // The endless screen: the endless leaderboard (ControllerEndLess shows a row per player GAMESTATE.ENDLESS holds)
    // and the button that starts a run (through the boosters popup).
    static void EndLessChose()
    {
        Managers();
        HomeButton();
        new GameObject("EventBackButton").AddComponent<EventBackButton>().type = 1;
        new GameObject("WaitScene").AddComponent<WaitScene>().objLoading = Ui("Loading", null, false);
        Transform canvas = Ui("Canvas", null).transform;
        Rewards(canvas);
        Popups(canvas);
        Wallet(canvas);

        PlayPopup(canvas);
        Button("BtnEndless", canvas, () => UICustomItem.Instance.Show(true));
        PvPModes(canvas);

        var top = Ui("ControllerEndLess", canvas).AddComponent<ControllerEndLess>();
        top.listUser = new GameObject[PushEndless.TOP_SIZE];
        for (int i = 0; i < top.listUser.Length; i++)
        {
            var row = Ui("Rank" + (i + 1), top.transform, false).AddComponent<Endless>();
            row.rank = i + 1;
            row.name = Label("TextName", row.transform);
            row.highWave = Label("TextWave", row.transform);
            row.time = Label("TextTime", row.transform);
            row.avatar = Ui("Avatar", row.transform).AddComponent<Image>();
            row.Flag = Ui("Flag", row.transform).AddComponent<Image>();
            top.listUser[i] = row.gameObject;
        }
    }

    // What each endless run (endless, tournament, PvP) sets up: the endless mode, the bosses' names, and the level (the
    // named prefab) whose waves come round.
    static UIGameplay EndlessRun(GameManager gameManager, string levelName)
    {
        gameManager.endless = true;
        UIGameplay ui = gameManager.uiGameplayController;
        ui.endless = true;
        Object.FindObjectOfType<NameBossView>().listName = BossNames;
        LevelPrefab(4, 10).name = levelName;
        return ui;
    }

    // An endless run: the level's ten waves (a boss on the tenth) come round without end; three lives; the end dialog
    // shows the waves and the gold.
    static void LoadingEndLess() => Gameplay(gameManager =>
    {
        UIGameplay ui = EndlessRun(gameManager, "EndlessLevel");

        var dialog = ui.dialogEndless.AddComponent<DialogEndless>();
        Transform t = dialog.transform;
        dialog.txtGold = Label("TextGold", t);
        dialog.txtWave = Label("TextWave", t);
        dialog.txtBossGold = Label("TextBossGold", t);
        dialog.txtTotalGold = Label("TextTotalGold", t);
        dialog.txtTotalGold.gameObject.AddComponent<GoldDoubleView>().txtGold = dialog.txtTotalGold;
        dialog.obHighWave = Ui("HighWave", t, false);
        dialog.ui = Ui("Ui", t, false);
        Button("BtnHomeEndless", t, ui.ClickHome);
    });

    // The event: its level (the one the player has reached, GameManager.levelScene) is played, its result dialogs count
    // the event's coins; the event screen shows the coins and the packs they buy.
    static void EventLevel()
    {
        GameManager.levelScene = Mathf.Clamp(DecodeData.Get("Level" + GAMESTATE.nameEvent, 1), 1, EventLevels);
        Gameplay(gameManager =>
        {
            gameManager.isEvent = true;
            UIGameplay ui = gameManager.uiGameplayController;
            ui.isEvent = true;
            Object.FindObjectOfType<NameBossView>().listName = BossNames;
            EventScreen(ui.transform.parent);
        }, EventDialog);
    }

    // The end dialogs of an event level: the time played and the event coins it earned, with the bonus.
    static void EventDialog(GameObject end, bool isWin, TimeController time)
    {
        var result = end.AddComponent<DialogEventGAme>();
        result.isWin = isWin;
        result.timeC = time;
        result.time = Label("TextEventTime", end.transform);
        result.eventCoin = Label("TextEventCoin", end.transform);
        result.bonus = Label("TextEventBonus", end.transform);
        result.total = Label("TextEventTotal", end.transform);
        result.ui = Ui("EventUi", end.transform, false);
    }

    // The event screen: the event coins (Manager) and the ten packs they buy (ExchangeAward), and the event's top.
    static void EventScreen(Transform canvas)
    {
        var screen = Ui("EventScreen", canvas);
        var manager = screen.AddComponent<Manager>();
        manager.txtCoin = Label("TextCoin", screen.transform);
        manager.packs = new ExchangeAward[EventPackCosts.Length];
        for (int i = 0; i < EventPackCosts.Length; i++)
        {
            Button buy = Button("Pack" + (i + 1), screen.transform);
            var pack = buy.gameObject.AddComponent<ExchangeAward>();
            pack.task = i + 1;
            pack.acoinexchange = EventPackCosts[i];
            pack.manager = manager;
            pack.AcoinExchange = Label("TextCost", buy.transform);
            pack.deactive = Ui("Deactive", buy.transform, false);
            pack.exchageDone = Ui("Done" + (i + 1), screen.transform, false);
            buy.onClick.AddListener(pack.ClickExchange);
            manager.packs[i] = pack;
        }
        Ui("BtnLeader", screen.transform).AddComponent<ButtonLeader>();
        HomeButton();
    }

    // The home screen's event buttons (the UI button and the world one) with their countdown, the event's window they
    // follow (TimeEvent), the sign-in popup, and the offers button beside them.
    internal static void EventButtons(Transform canvas)
    {
        new GameObject("TimeEvent").AddComponent<TimeEvent>();
        new GameObject("SoundClick").AddComponent<SoundFollow>();
        var login = Ui("PopupLoginFB", canvas, false).AddComponent<PopupLoginFB>();
        Button("BtnLogin", login.transform, login.ClickLogin);
        Ui("UIRentGun", canvas, false).AddComponent<UIRentGun>();
        Ui("UILiveOps", canvas, false).AddComponent<UILiveOps>();

        var events = Ui("EventController", canvas).AddComponent<EventController>();
        events.Eventstart = new Sprite();
        events.BeforeEvent = new Sprite();
        events.AfterEvent = new Sprite();
        events.btnEvent = Button("BtnEvent", events.transform, null, false);
        events.txtDay = Label("TextDay", events.btnEvent.transform);
        events.txtMinute = Label("TextMinute", events.btnEvent.transform);
        events.btnRentOrLiveOps = Button("BtnRentOrLiveOps", events.transform, null, false);

        var world = new GameObject("ButtonEvent");
        world.AddComponent<BoxCollider2D>();
        world.AddComponent<SpriteRenderer>();
        var button = world.AddComponent<ButtonEvent>();
        button.loginface = login.gameObject;
        button.Eventstart = events.Eventstart;
        button.BeforeEvent = events.BeforeEvent;
        button.AfterEvent = events.AfterEvent;
        button.imgEvent = Ui("ImageEvent", canvas).AddComponent<Image>();
        button.txtDay = Label("TextDay", button.imgEvent.transform);
        button.txtMinute = Label("TextMinute", button.imgEvent.transform);
    }
}
