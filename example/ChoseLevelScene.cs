// The level choice ("ChoseLevel"): the campaign's levels (those above the reached one locked), the weekly quest banner,
// the world buttons (start the picked level, the three carried boosters, the ship shop, home), the support ship for the
// next level (UIChooseSpaceship) and the drone missions (UIPopupSpecialDrone).
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The level choice is registered under the scene name "ChoseLevel".
    /// </summary>
    internal static void RegisterChoseLevel() => EngineHost.RegisterScene("ChoseLevel", ChoseLevel);

    // What the level choice and the boss menu share: the managers, the canvas with the wallet, rewards and popups, and
    // UIChooseLevel with its quest banner.
    static UIChooseLevel LevelMenu()
    {
        // The managers come first, then the back-button handler and WaitScene with its hidden
        // Loading object, which has no parent and so sits outside the canvas made next.
        Managers();
        new GameObject("EventBackButton").AddComponent<EventBackButton>();
        new GameObject("WaitScene").AddComponent<WaitScene>().objLoading = Ui("Loading", null, false);
        Transform canvas = Ui("Canvas", null).transform;
        Wallet(canvas);
        Rewards(canvas);
        Popups(canvas);

        // The quest banner starts hidden, and its time label is inside it.
        var choose = Ui("UIChooseLevel", canvas).AddComponent<UIChooseLevel>();
        choose.questObject = Ui("Quest", choose.transform, false);
        choose.txtTimeQuest = Label("TextTimeQuest", choose.questObject.transform);
        return choose;
    }

    static void ChoseLevel()
    {
        UIChooseLevel choose = LevelMenu();
        // LevelMenu returns only UIChooseLevel, so the canvas is recovered as its parent.
        Transform canvas = choose.transform.parent;
        choose.txtLevel = Label("TextLevel", choose.transform);
        Transform levels = Ui("Levels", choose.transform).transform;
        // Index i holds level i + 1: index 0 is BtnLevel1, with its Lock child hidden at start.
        choose.btnLevel = new UnityEngine.UI.Button[SyncDataUtil.MAX_LEVEL];
        choose.lockLevel = new GameObject[SyncDataUtil.MAX_LEVEL];
        for (int i = 0; i < SyncDataUtil.MAX_LEVEL; i++)
        {
            choose.btnLevel[i] = Button("BtnLevel" + (i + 1), levels);
            choose.lockLevel[i] = Ui("Lock", choose.btnLevel[i].transform, false);
        }

        SoundFollow click = ClickSound();
        // The null parent keeps these buttons at world coordinates, outside the canvas.
        var root = Obj("ChoseLevelButtons", null).transform;
        WorldButton("BtnStartGame", root, new Vector3(0, -4, 0), ButtonController.Method.StartGame, click);
        WorldButton("BtnShopUpgrade", root, new Vector3(2, 4, 0), ButtonController.Method.ShopUpgrade, click);
        WorldButton("BtnHome", root, new Vector3(-2, 4, 0), ButtonController.Method.Home, click);
        (string name, ButtonController.Method method)[] boosters =
        {
            ("BtnActiveLife", ButtonController.Method.ActiveLife), ("BtnActivePower", ButtonController.Method.ActivePower),
            ("BtnActiveSuper", ButtonController.Method.ActiveSuper)
        };
        // x = 1.5 × (i − 1) gives −1.5, 0 and 1.5 at y −2.5, centring the three boosters on the
        // start button's x of 0.
        for (int i = 0; i < boosters.Length; i++)
            BoosterButton(boosters[i].name, root, new Vector3(1.5f * (i - 1), -2.5f, 0), boosters[i].method, click);
        BuyDialog(click);

        PlayPopup(canvas);
        // Enumerable.Range(2, 9) yields 2 through 10, giving nine buttons BtnShip2 to BtnShip10,
        // each with a TextCount label at the same index.
        var chooser = Ui("UIChooseSpaceship", canvas, false).AddComponent<UIChooseSpaceship>();
        chooser.btnSpaceship = Enumerable.Range(2, 9).Select(i => Button("BtnShip" + i, chooser.transform)).ToArray();
        chooser.txtCountSpaceship = chooser.btnSpaceship.Select(b => Label("TextCount", b.transform)).ToArray();
        chooser.btnOk = Button("BtnOk", chooser.transform);
        Button("BtnSupportShip", canvas, chooser.Show);

        var drone = Ui("UIPopupSpecialDrone", canvas, false).AddComponent<UIPopupSpecialDrone>();
        Transform t = drone.transform;
        drone.txtNameMission = Label("TextName", t);
        drone.btnClose = Button("BtnCloseDrone", t);
        drone.btnStart = Button("BtnStartDrone", t);
        // Medium, Hard and Crazy pass modes 0, 1 and 2.
        drone.btnMedium = Button("BtnMedium", t, () => drone.ClickSelectMode(0));
        drone.btnHard = Button("BtnHard", t, () => drone.ClickSelectMode(1));
        drone.btnCrazy = Button("BtnCrazy", t, () => drone.ClickSelectMode(2));
        drone.imgShip = Enumerable.Range(0, 3).Select(i => Ui("Ship" + i, t).AddComponent<UnityEngine.UI.Image>()).ToArray();
        drone.imgDrone = Ui("Drone", t).AddComponent<UnityEngine.UI.Image>();
        // Both sprite lists have one group more than the 8 missions: 3 × 9 = 27 ship sprites and 9
        // drone sprites.
        drone.sprShip = Sprites(3 * (DroneMissions + 1)).ToArray();
        drone.sprDrone = Sprites(DroneMissions + 1).ToArray();
        drone.selectState = Enumerable.Range(0, 3).Select(i => Ui("Select" + i, t, false)).ToArray();
        drone.disableDrone = Ui("Disable", t, false);
        drone.imgProgress = Ui("Progress", t).AddComponent<UnityEngine.UI.Image>();
        drone.awardTicket = Ui("Ticket", t, false);
        drone.imgCoin = Ui("Coin", t).AddComponent<UnityEngine.UI.Image>();
        drone.txtCoin = Label("TextCoin", t);
        drone.txtTicket = Label("TextTicket", t);
        // The loop copies i into mission so each lambda keeps its own value; BtnMission1 to
        // BtnMission8 call Show with 0 to 7.
        for (int i = 0; i < DroneMissions; i++)
        {
            int mission = i;
            Button("BtnMission" + (i + 1), canvas, () => drone.Show(mission));
        }
    }

    // The popup to play a level again, with the support ship chosen for it (none: the first image).
    static void PlayPopup(Transform canvas)
    {
        // The popup starts hidden; its continue button (the false argument) also starts hidden.
        var custom = Ui("UICustomItem", canvas, false).AddComponent<UICustomItem>();
        custom.btnPlay = Button("BtnPlay", custom.transform);
        custom.btnContinue = Button("BtnContinue", custom.transform, null, false);
        custom.btnClose = Button("BtnClose", custom.transform);
        custom.imgSpaceship = Ui("ImageSpaceship", custom.transform).AddComponent<UnityEngine.UI.Image>();
        custom.sprSpaceship = Sprites(10).ToArray();
        custom.objChosen = Ui("Chosen", custom.transform, false);
    }
}
