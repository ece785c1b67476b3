// The scene and prefab builders: each scene's root objects and components, as the Unity scene would hold them.
using ABIPlugins;
using System.Linq;
using FiBTournament;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Fills the host's scene table: each name is mapped to a builder that creates that scene's
    /// root objects when SceneManager.LoadScene asks for it. The five core screens are registered
    /// here directly, and the Register* calls below add the rest.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("Home", Home);
        EngineHost.RegisterScene("DailyTask", DailyTask);
        EngineHost.RegisterScene("Card", Card);
        EngineHost.RegisterScene("Upgrade", Upgrade);
        EngineHost.RegisterScene("Loading", Loading);
        GameplayPrefabs();
        RegisterClan();
        RegisterBoosters();
        RegisterBoss();
        RegisterClanPvP();
        RegisterPvP();
        RegisterTournament();
        RegisterButtons();
        RegisterChat();
        RegisterChoseLevel();
        // Scenes the scripts load that the start has no builder for: they open empty.
        foreach (string name in new[] { "Gift", "Vip", "NewLeaderBoard", "BossWorldLoopy" })
            EngineHost.RegisterScene(name, () => { });
        RegisterEndless();
    }

    // The gold and crystal counters of a screen, and its "+gold" text.
    static void Wallet(Transform canvas)
    {
        // The GoldInapp component sits on a root object, not under the canvas. Only its three text
        // fields are children of the canvas, and TextGoldUp starts hidden.
        var gold = new GameObject("GoldInapp").AddComponent<GoldInapp>();
        gold.txtGold = Label("TextGold", canvas);
        gold.txtCrystal = Label("TextCrystal", canvas);
        gold.txtGoldUp = Label("TextGoldUp", canvas, false);
    }

    // Kept across scenes, as the loading scene leaves them: made on the first load only.
    static void Managers()
    {
        // The camera is made on every call, before the guard. Each loaded scene therefore gets its
        // own Main Camera, even when the managers from an earlier load are still alive.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        // An existing ItemManager marks the shared managers as already made. On a later load, such
        // as Home followed by Card, FindObjectOfType finds it and everything below is skipped, so
        // no second set is created.
        if (Object.FindObjectOfType<ItemManager>() != null) return;
        new GameObject("LoadDataJson").AddComponent<LoadDataJson>();
        new GameObject("LoadLevelDesign").AddComponent<LoadLevelDesign>();
        new GameObject("ItemManager").AddComponent<ItemManager>();
        new GameObject("DailyQuestManager").AddComponent<DailyQuestManager>();
        new GameObject("AdmobManager").AddComponent<AdmobManager>();
        new GameObject("AchivermentManager").AddComponent<AchivermentManager>();
        KeptLoaders();
        // InAppManager gets a new list copied from Skus, so its indexes match Skus: index 18 names
        // the same product in both.
        var shop = new GameObject("InAppManager").AddComponent<InAppManager>();
        shop.skuListAndroid = new System.Collections.Generic.List<string>(Skus);
        shop.lincenseKey = "GOOGLE_PLAY_LICENSE_KEY";
    }

    // The game's store products (InAppManager's list, by index) and their prices in the store's console.
    public static readonly string[] Skus = System.Linq.Enumerable.Range(0, 69).Select(i => "com.example.spaceshooter.item" + i).ToArray();
    /// <summary>
    /// Seven price tiers that the store catalog cycles through by sku index.
    /// </summary>
    static readonly decimal[] prices = { 0.99m, 1.99m, 4.99m, 9.99m, 19.99m, 49.99m, 99.99m };

    /// <summary>
    /// This static constructor runs once, before the first use of any Scenes member. Static field
    /// initialisers run before its body, so Skus and prices are already filled when the loop reads
    /// them, and the catalog is set before Register builds anything.
    /// </summary>
    static Scenes()
    {
        // Each sku is priced by its index modulo 7. Skus[0] costs 0.99 and Skus[6] costs 99.99;
        // Skus[7] wraps back to 0.99, and Skus[18] gets prices[4], which is 19.99. All 69 skus get
        // a price.
        for (int i = 0; i < Skus.Length; i++)
            UnityEngine.Purchasing.StoreCatalog.Set(Skus[i], prices[i % prices.Length]);
    }

    static void Home()
    {
        // Managers runs first, so the camera and the shared managers exist before this screen's
        // own controllers are created.
        Managers();
        new GameObject("WeekyQuestManager").AddComponent<WeekyQuestManager>();
        new GameObject("SubscriptionManager").AddComponent<SubscriptionManager>();
        new GameObject("Notification").AddComponent<Notification>();
        // The HomeManager is kept in a local only to wire BtnTournament's click further down.
        // HomeController has no field for it.
        var tournament = new GameObject("HomeManager").AddComponent<HomeManager>();
        new GameObject("ButtonHomeController").AddComponent<ButtonHomeController>();
        new GameObject("EventBackButton").AddComponent<EventBackButton>();
        new GameObject("FBManager").AddComponent<FBManager>();
        // Loading is a hidden root object (null parent), not a child of the canvas, and it is
        // handed to WaitScene.
        new GameObject("WaitScene").AddComponent<WaitScene>().objLoading = Ui("Loading", null, false);

        Transform canvas = Ui("Canvas", null).transform;
        Wallet(canvas);

        var gift = Ui("Giftcontrol", canvas).AddComponent<Giftcontrol>();
        gift.btnMessage = Button("BtnMessage", gift.transform, null, false);
        gift.btnGift = Button("BtnGift", gift.transform, null);
        gift.btnSubscription = Button("BtnSubscription", gift.transform, null, false);
        // Giftcontrol gets three blank sprites for its subscription images.
        gift.listSubs = Sprites(3);

        Rewards(canvas);

        Spin(canvas);
        Popups(canvas);
        EventButtons(canvas);
        Chat(canvas);

        // DialogBuyItem is built in world space, not on the canvas. It is placed at y = -10, draws
        // its item icon through a SpriteRenderer whose ImageChange chooses among 16 sprites, and
        // shows gold with a TextMesh child.
        var buy = new GameObject("DialogBuyItem").AddComponent<DialogBuyItem>();
        buy.transform.position = new Vector3(0, -10, 0);
        buy.images = new GameObject("Image").AddComponent<ImageChange>();
        buy.images.transform.SetParent(buy.transform, false);
        buy.images.gameObject.AddComponent<SpriteRenderer>();
        buy.images.listSprite = Sprites(16).ToArray();
        buy.goldText = new GameObject("TextGold").AddComponent<TextMesh>();
        buy.goldText.transform.SetParent(buy.transform, false);

        // The start-pack tile, tapped in the world.
        var pack = new GameObject("StartPack").AddComponent<BuyStartPack>();
        // The tile gets a 2D collider, which starts disabled.
        pack.gameObject.AddComponent<BoxCollider2D>().enabled = false;
        pack.index = 1;
        // Skus[18] is the same sku that StartPackController and UIRecommendStartpack give to start
        // pack 1 in Offers.
        pack.sku = Skus[18];
        pack.priceDefault = "$0.99";
        pack.txtPrice = new GameObject("TextPrice").AddComponent<TextMesh>();
        pack.txtPrice.transform.SetParent(pack.transform, false);
        pack.doneBuy = new GameObject("Bought");
        pack.doneBuy.transform.SetParent(pack.transform, false);
        pack.activeBuy = new GameObject("Buy");
        pack.activeBuy.transform.SetParent(pack.transform, false);

        // Made after the canvas, so that the popups, destroyed first when the scene goes, still find it.
        var home = Ui("HomeController", canvas).AddComponent<HomeController>();
        Transform t = home.transform;
        home.btnSingleplayer = Button("BtnSingleplayer", t);
        home.btnMultiplayer = Button("BtnMultiplayer", t);
        home.btnUpgrade = Button("BtnUpgrade", t);
        // The Upgrade button carries the unlock/upgrade badges with isHome true. The Upgrade
        // screen's main-ship tab builds them with false.
        Badges(home.btnUpgrade.transform, true);
        home.btnDailyTask = Button("BtnDailyTask", t);
        home.btnLeader = Button("BtnLeader", t);
        home.btnService = Button("BtnService", t);
        home.btnSpin = Button("BtnSpin", t);
        home.btnClan = Button("BtnClan", t);
        // BtnFirsttime starts hidden. txtFirsttime and iconShip are made as its children below, so
        // they hide and show with it.
        home.btnFirsttime = Button("BtnFirsttime", t, null, false);
        home.btnVip = Button("BtnVip", t);
        home.btnCard = Button("BtnCard", t, null, false);
        // CardStart is handed the hidden BtnCard's GameObject, not the Button component.
        new GameObject("CardStart").AddComponent<CardStart>().objCard = home.btnCard.gameObject;
        home.btnBestSale = Button("BtnBestSale", t, null, false);
        home.btnAvatar = Button("BtnAvatar", t);
        // BtnTournament is not stored on HomeController. Its only link is this listener to
        // HomeManager.OnTournamentClick.
        Button("BtnTournament", t, tournament.OnTournamentClick);
        home.txtFirsttime = Label("TextFirsttime", home.btnFirsttime.transform);
        home.avatarFrame = Ui("AvatarFrame", t);
        home.imgAvatar = Ui("ImageAvatar", home.avatarFrame.transform).AddComponent<Image>();
        home.backObj = Ui("Back", t, false);
        home.txtLevelMax = Label("TextLevel", t);
        home.notiQuest = Ui("NotiQuest", home.btnDailyTask.transform, false);
        home.iconShip = Ui("IconShip", home.btnFirsttime.transform, false);
        home.iconShip.AddComponent<Image>();
        home.imgShipSale = Ui("ImageShipSale", t).AddComponent<Image>();
        home.listSprShip = Sprites(6);
        home.listShipSale = Sprites(6);
        // The best-sale badges are assigned by reflection. For "Crystal", the field
        // objBestSaleCrystal gets a hidden child BestSaleCrystal of BtnBestSale. Each name must
        // match a public instance field of HomeController; otherwise GetField returns null,
        // SetValue throws a NullReferenceException, and the scene build stops there.
        foreach (string best in new[] { "Crystal", "Terminator", "Epic", "Ball", "Gold", "Ticket", "Friday" })
            typeof(HomeController).GetField("objBestSale" + best).SetValue(home, Ui("BestSale" + best, home.btnBestSale.transform, false));
    }

    // The quests screen: daily quests with their milestone chests, achievements, and the daily tasks.
    static void DailyTask()
    {
        Managers();
        // This back button is given type 1, the same value the Tournament screen uses.
        new GameObject("EventBackButton").AddComponent<EventBackButton>().type = 1;
        HomeButton();
        Transform canvas = Ui("Canvas", null).transform;
        Rewards(canvas);
        Popups(canvas);
        // Among the builders here, only DailyTask and Upgrade add the sign-in popup.
        SignIn(canvas);
        Wallet(canvas);

        var quest = Ui("UIQuest", canvas).AddComponent<UIQuest>();
        quest.btnDailyTask = Button("BtnDailyTask", quest.transform);
        quest.btnAchievement = Button("BtnAchievement", quest.transform);
        quest.panelDailyTask = Ui("PanelDailyTask", quest.transform);
        quest.panelAchievement = Ui("PanelAchievement", quest.transform, false);
        quest.notiDailyQuest = Ui("NotiDailyQuest", quest.btnDailyTask.transform, false);
        quest.notiAchievement = Ui("NotiAchievement", quest.btnAchievement.transform, false);

        Transform panel = quest.panelDailyTask.transform;
        var daily = Ui("UIDailyQuest", panel).AddComponent<UIDailyQuest>();
        daily.listQuest = new System.Collections.Generic.List<QuestItem>();
        for (int i = 1; i <= 6; i++)
        {
            // The loop counter is copied for the lambda. A for-loop variable is one variable
            // shared by all iterations, so without the copy every claim button would call
            // ClickClaimItemQuest(7). With the copy, Quest3's button passes 3.
            int index = i;
            var item = Ui("Quest" + i, daily.transform).AddComponent<QuestItem>();
            item.txtNameQuest = Label("TextName", item.transform);
            item.btnClaim = Button("BtnClaim" + i, item.transform, () => daily.ClickClaimItemQuest(index));
            item.txtClaim = Label("TextClaim", item.btnClaim.transform);
            item.imgProgress = Ui("Progress", item.transform).AddComponent<Image>();
            item.animClaim = item.btnClaim.gameObject.AddComponent<Animator>();
            daily.listQuest.Add(item);
        }
        // These are the milestone chests at steps 1, 3 and 5. A foreach variable is fresh on each
        // iteration, so each lambda keeps its own step. All three buttons start non-interactable.
        foreach (int step in new[] { 1, 3, 5 })
        {
            Button claim = Button("BtnClaimStep" + step, daily.transform, () => daily.ClickClaimDailyQuest(step));
            claim.interactable = false;
            claim.gameObject.AddComponent<Animator>();
            // Field names are built from the step: step 3 fills btnClaimStep3, txtClaimStep3 and
            // txtGoldReward3. The same GetField rule applies, so a misspelt name throws.
            typeof(UIDailyQuest).GetField("btnClaimStep" + step).SetValue(daily, claim);
            typeof(UIDailyQuest).GetField("txtClaimStep" + step).SetValue(daily, Label("TextClaim", claim.transform));
            typeof(UIDailyQuest).GetField("txtGoldReward" + step).SetValue(daily, Label("TextGold", claim.transform));
        }
        // These two lines read btnClaimStep3 and btnClaimStep5, which the reflection loop has just
        // set, so they must stay after it. Step 1 gets only a gold label, with no crystal label.
        daily.txtCrystalReward3 = Label("TextCrystal", daily.btnClaimStep3.transform);
        daily.txtCrystalReward5 = Label("TextCrystal", daily.btnClaimStep5.transform);
        daily.vip = Ui("Vip", daily.transform, false);
        daily.txtQuestComplete = Label("TextQuestComplete", daily.transform);
        daily.questCompleted = new System.Collections.Generic.List<GameObject>();
        // There are six hidden completion markers, named QuestCompleted0 to 5. They sit at the
        // same list positions as listQuest, whose objects are named Quest1 to 6.
        for (int i = 0; i < 6; i++)
        {
            GameObject done = Ui("QuestCompleted" + i, daily.transform, false);
            done.AddComponent<Image>();
            done.AddComponent<Animator>();
            daily.questCompleted.Add(done);
        }

        var tasks = Ui("DailyTaskView", canvas).AddComponent<DailyTaskView>();
        // Each mode gets one Image, reached by name: "Boss" fills viewBoss with the Image on
        // ViewBoss.
        foreach (string mode in new[] { "Campaign", "Boss", "Endless", "PVP", "AllCollection" })
            typeof(DailyTaskView).GetField("view" + mode).SetValue(tasks, Ui("View" + mode, tasks.transform).AddComponent<Image>());
        // There are four claim buttons. For i = 2, the button Btn2000 goes into btn2000, and its
        // TextClaim label goes into txtClaim2.
        for (int i = 1; i <= 4; i++)
        {
            Button claim = Button("Btn" + i + "000", tasks.transform);
            typeof(DailyTaskView).GetField("btn" + i + "000").SetValue(tasks, claim);
            typeof(DailyTaskView).GetField("txtClaim" + i).SetValue(tasks, Label("TextClaim", claim.transform));
        }
        // listVip holds a single hidden Vip object.
        tasks.listVip = new System.Collections.Generic.List<GameObject> { Ui("Vip", tasks.transform, false) };
    }

    // The cards: ten cards, each bought a level at a time with gold, crystals or in the store.
    public static readonly string[] CardIds =
        { "CardSheildTime", "CardSuperTime", "CardDamage", "CardPower", "CardSlowBullet", "CardSlowEnemy", "CardBombDame", "CardDroneTime", "CardQuestDrop", "CardLuckyShip" };

    static void Card()
    {
        Managers();
        HomeButton();
        Transform canvas = Ui("Canvas", null).transform;
        Rewards(canvas);
        Popups(canvas);
        Wallet(canvas);
        var cards = Ui("CardManager", canvas).AddComponent<CardManager>();
        cards.rectScrollCard = (RectTransform)Ui("Scroll", cards.transform).transform;
        // Three parallel arrays are sized to CardIds (ten) and indexed by the card's position c.
        cards.listCard = new GameObject[CardIds.Length];
        cards.listSelect = new GameObject[CardIds.Length];
        cards.changeList = new ImageChange[CardIds.Length];
        for (int c = 0; c < CardIds.Length; c++)
        {
            Transform card = Ui(CardIds[c], cards.rectScrollCard).transform;
            cards.listCard[c] = Ui("Detail", card, false);
            cards.listSelect[c] = Ui("Select", card, false);
            // Each card's Color object gets an ImageChange with four sprites, plus the Image it
            // draws on.
            cards.changeList[c] = Ui("Color", card).AddComponent<ImageChange>();
            cards.changeList[c].gameObject.AddComponent<Image>();
            cards.changeList[c].listSprite = Sprites(4).ToArray();
            // Level 1 for gold, level 2 for crystals (10 stars), level 3 in the store.
            for (int level = 1; level <= 3; level++)
            {
                // The three buy buttons are children of the card's hidden Detail object.
                Button button = Button("Buy" + CardIds[c] + level, cards.listCard[c].transform);
                Label("TextCost", button.transform);
                // Worked example for c = 0 and level 2: the button is BuyCardSheildTime2, with
                // typeBuy 1, typeCard 2, cost 50, requireStar 10 and sku Skus[26].
                var buy = button.gameObject.AddComponent<BuyCardManager>();
                buy.typeBuy = level - 1;
                buy.typeCard = level;
                buy.idCard = CardIds[c];
                buy.cost = level == 1 ? 2000 : 50;
                buy.requireStar = level == 2 ? 10 : 0;
                // 36 - 10 + c places the ten cards on Skus[26] to Skus[35], the block just before
                // the subscription skus 36 to 38 in Offers. All three levels of one card share
                // that sku.
                buy.skuInapp = Skus[36 - CardIds.Length + c];
                buy.costInapp = "$1.99";
                // Have1 to Have3 start hidden and sit beside the buy buttons under Detail.
                buy.txtHaveThis = Ui("Have" + level, cards.listCard[c].transform, false);
                buy.txtRequire = Label("TextRequire", button.transform);
            }
        }
    }

    // The upgrade screen: the main ship tab (ship picker, stars, power, combat power) and the drone tab.
    static void Upgrade()
    {
        Managers();
        HomeButton();
        Transform canvas = Ui("Canvas", null).transform;
        Rewards(canvas);
        Popups(canvas);
        SignIn(canvas);
        // PanelCPInfo starts hidden and has its own combat-power label, separate from the one on
        // IconPickUpgrade.
        var cpInfo = Ui("PanelCPInfo", canvas, false).AddComponent<PanelCPInfo>();
        cpInfo.txtCP = Label("TextCP", cpInfo.transform);
        Wallet(canvas);

        var ui = Ui("UIUpgradeShip", canvas).AddComponent<UIUpgradeShip>();
        Transform t = ui.transform;
        ui.tabMainShip = Button("TabMainShip", t);
        Ui("Text", ui.tabMainShip.transform).AddComponent<Gradient>();
        ui.tabMiniShip = Button("TabMiniShip", t);
        Ui("Text", ui.tabMiniShip.transform).AddComponent<Gradient>();
        // The cast holds because Ui creates every object with a RectTransform.
        ui.rectTabMini = (RectTransform)Ui("TabsMini", t).transform;
        ui.selectMain = Ui("SelectMain", t);
        // Each main/mini pair starts with the main object shown and the mini object hidden, so the
        // screen opens on the main-ship tab.
        ui.selectMini = Ui("SelectMini", t, false);
        ui.groupMain = Ui("GroupMain", t);
        ui.groupMini = Ui("GroupMini", t, false);
        ui.uiMain = Ui("UiMain", t);
        ui.uiMini = Ui("UiMini", t, false);
        ui.uiMainUnlocked = Ui("UiMainUnlocked", ui.uiMain.transform, false);
        ui.txtNameMini = Label("TextNameMini", ui.uiMini.transform);
        ui.btnBack = Button("BtnBack", ui.uiMini.transform);
        ui.btnNext = Button("BtnNext", ui.uiMini.transform);
        ui.btnInfoCP = Button("BtnInfoCP", t);
        // There are ten main ships: Lock1 to Lock10 under uiMain, and Unlock1 to Unlock10 under
        // the hidden uiMainUnlocked. Array slot i holds ship i + 1.
        ui.listMainLock = new GameObject[10];
        ui.listMainUnlock = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            ui.listMainLock[i] = Ui("Lock" + (i + 1), ui.uiMain.transform, false);
            ui.listMainUnlock[i] = Ui("Unlock" + (i + 1), ui.uiMainUnlocked.transform, false);
        }
        ui.txtPieceLock = Label("TextPieceLock", ui.uiMain.transform);
        ui.txtPieceUnlock = Label("TextPieceUnlock", ui.uiMain.transform);
        ui.starMain = new Image[5];
        for (int i = 0; i < 5; i++) ui.starMain[i] = Ui("Star" + i, ui.uiMain.transform).AddComponent<Image>();
        ui.listMiniShip = new GameObject[8];
        ui.btnMiniShip = new Button[8];
        ui.notiUnlockMini = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            // The same loop copy is used here. Names are 1-based and the index is 0-based, so
            // BtnDrone3 calls ClickSelectMini(2).
            int index = i;
            ui.listMiniShip[i] = Ui("Drone" + (i + 1), ui.groupMini.transform, false);
            ui.btnMiniShip[i] = Button("BtnDrone" + (i + 1), ui.rectTabMini, () => ui.ClickSelectMini(index));
            // Each drone button gets an ImageChange with two sprites.
            ui.btnMiniShip[i].gameObject.AddComponent<ImageChange>().listSprite = Sprites(2).ToArray();
            ui.notiUnlockMini[i] = Ui("Noti", ui.btnMiniShip[i].transform, false);
        }
        ui.uiMiniShip = Ui("UIMiniShip", ui.uiMini.transform).AddComponent<UIMiniShip>();
        ui.uiMiniShip.txtTicket = Label("TextTicket", ui.uiMiniShip.transform);
        ui.notiMiniTab = Ui("NotiMiniTab", ui.tabMiniShip.transform, false);
        ui.notiSkin = Ui("NotiSkin", t, false);
        ui.uiMainSkin = Ui("UiMainSkin", t, false);
        ui.rectUnlock = (RectTransform)Ui("Unlock", t).transform;
        ui.srShipMenuMini = Ui("ScrollMini", ui.groupMini.transform).AddComponent<ScrollRect>();

        var pick = Ui("IconPickUpgrade", ui.groupMain.transform).AddComponent<IconPickUpgrade>();
        ui.iconPickUpgrade = pick;
        pick.mainSpaceship = Ui("MainSpaceship", pick.transform).transform;
        pick.fxSkinShip = Ui("FxSkinShip", pick.transform, false);
        pick.fxUnlock = Ui("FxUnlock", pick.transform, false);
        pick.txtPower = Label("TextPower", pick.transform);
        pick.txtCP = Label("TextCP", pick.transform);
        pick.notiSpaceship = new GameObject[10];
        // Ten hidden ship badges, NotiShip1 to NotiShip10, match the ten Lock/Unlock slots above.
        for (int i = 0; i < 10; i++) pick.notiSpaceship[i] = Ui("NotiShip" + (i + 1), pick.transform, false);
        // The main-ship tab carries the badges with isHome false.
        Badges(ui.tabMainShip.transform, false);
    }

    // The unlock and upgrade badges (CheckNotiUpgrade) on a button.
    static void Badges(Transform parent, bool isHome)
    {
        // Both badges start hidden under a CheckNotiUpgrade child of the given button.
        var badges = Ui("CheckNotiUpgrade", parent).AddComponent<CheckNotiUpgrade>();
        badges.isHome = isHome;
        badges.notiUnlock = Ui("NotiUnlock", badges.transform, false);
        badges.notiUpgrade = Ui("NotiUpgrade", badges.transform, false);
    }

    static void Rewards(Transform canvas)
    {
        // The reward panel starts hidden, while the gold and crystal animators stay active.
        var reward = Ui("UIRewardAll", canvas).AddComponent<UIRewardAll>();
        reward.panel = Ui("Panel", reward.transform, false);
        reward.txtReward = Label("TextReward", reward.panel.transform);
        reward.animGold = Ui("AnimGold", reward.transform).AddComponent<Animator>();
        reward.animCrystal = Ui("AnimCrystal", reward.transform).AddComponent<Animator>();
    }

    // The lucky wheel popup (SpinController) and what it finds.
    static void Spin(Transform canvas)
    {
        // The SpinController root starts hidden. Inside it, the spin panel is active and the chest
        // panel is hidden, so it opens on the wheel.
        var spin = Ui("SpinController", canvas, false).AddComponent<SpinController>();
        Transform t = spin.transform;
        spin.panelSpin = Ui("PanelSpin", t);
        spin.panelChest = Ui("PanelChest", t, false);
        spin.btnTabSpin = Button("BtnTabSpin", t);
        spin.btnTabChest = Button("BtnTabChest", t);
        spin.aboutSpin = Ui("AboutSpin", t, false);
        spin.spinTrans = Ui("Wheel", spin.panelSpin.transform).transform;
        spin.bgSpin = Ui("BgSpin", spin.panelSpin.transform).transform;
        spin.btnClose = Button("BtnClose", t);
        spin.btnSpin = Button("BtnSpinWheel", spin.panelSpin.transform);
        spin.txtNumSpin = Label("TextNumSpin", spin.panelSpin.transform);
        spin.btnGoldSpin = Button("BtnGoldSpin", spin.panelSpin.transform);
        // The gold-spin cost label is not stored in any field.
        Label("TextCost", spin.btnGoldSpin.transform);
        spin.btnFreeSpin = Button("BtnFreeSpin", spin.panelSpin.transform);
        spin.txtFree = Label("TextFree", spin.btnFreeSpin.transform);
        spin.btnDisableFree = Ui("BtnDisableFree", spin.panelSpin.transform, false);
        spin.btnVideoAds = Button("BtnVideoAds", spin.panelSpin.transform);
        spin.objTime = Ui("Time", spin.panelSpin.transform, false);
        spin.coutDownFree = Label("TextCountDown", spin.objTime.transform);
        spin.notiFree = Ui("NotiFree", spin.btnFreeSpin.transform, false);
        spin.notiFreeVideo = Ui("NotiFreeVideo", spin.btnVideoAds.transform, false);
        spin.animIconSpin = Ui("IconSpin", t).AddComponent<Animator>();
        spin.btnAbout = Ui("BtnAbout", t);
        spin.aboutNormal = Ui("AboutNormal", t, false);
        spin.aboutVip = Ui("AboutVip", t, false);
        spin.bgSpinNormal = Ui("BgSpinNormal", spin.panelSpin.transform, false);
        spin.bgSpinVip = Ui("BgSpinVip", spin.panelSpin.transform, false);
        spin.noticeSpin = Ui("NoticeSpin", spin.btnTabSpin.transform, false);
        spin.noticeChest = Ui("NoticeChest", spin.btnTabChest.transform, false);
        // The cast holds because the root came from Ui.
        spin.rectTrans = (RectTransform)t;
    }

    // The confirm dialog (yes/no, or ok) that tells the player how a request went.
    static void Confirm(Transform canvas)
    {
        var confirm = Ui("DialogConfirm", canvas, false).AddComponent<DialogConfirm>();
        confirm.textContent = Label("TextContent", confirm.transform);
        confirm.txtTit = Label("TextTitle", confirm.transform);
        // Each of the three buttons is wired, at build time, to the dialog's own handler.
        confirm.YesButton = Button("Yes", confirm.transform, confirm.OnClickYes);
        confirm.NoButton = Button("No", confirm.transform, confirm.OnClickNo);
        confirm.OkButton = Button("Ok", confirm.transform, confirm.OnClickOk);
    }

    static void Popups(Transform canvas)
    {
        // The confirm dialog is made first among the popups.
        Confirm(canvas);

        var message = Ui("UIDialogMessage", canvas, false).AddComponent<UIDialogMessage>();
        message.txtContent = Label("TextContent", message.transform);
        var update = Ui("PopupUpdate", canvas, false).AddComponent<PopupUpdate>();
        update.txtMessage = Label("TextMessage", update.transform);
        var friend = Ui("UIFriendLeaderboard", canvas, false).AddComponent<UIFriendLeaderboard>();
        friend.imgAvatar = Ui("ImageAvatar", friend.transform).AddComponent<Image>();
        friend.txtRankGlobal = Label("TextRankGlobal", friend.transform);
        friend.txtRankCountry = Label("TextRankCountry", friend.transform);
        // These three popups are added with no fields set.
        Ui("UIWating", canvas, false).AddComponent<UIWating>();
        Ui("MoreAdsControllerPopup", canvas, false).AddComponent<MoreAdsControllerPopup>();
        Ui("UIService", canvas, false).AddComponent<UIService>();
        // Offers adds the shop, the sale and start packs, the subscription, name, gift and
        // recommendation popups to this same canvas.
        Offers(canvas);
        var vip = Ui("DialogGetVipPoint", canvas, false).AddComponent<DialogGetVipPoint>();
        vip.txtVipPoint = Label("TextVipPoint", vip.transform);
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // The RectTransform is passed to the constructor, so go.transform is a RectTransform. The
        // RectTransform casts in the builders rely on this.
        var go = new GameObject(name, typeof(RectTransform));
        // The false argument keeps the local position rather than the world one. A null parent
        // puts the object at the scene root.
        go.transform.SetParent(parent, false);
        // The active flag is applied after parenting and defaults to true.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Returns the Text component, so callers can keep the label in a field or nest children under
    /// its transform.
    /// </summary>
    static Text Label(string name, Transform parent, bool active = true) => Ui(name, parent, active).AddComponent<Text>();

    static Button Button(string name, Transform parent, UnityAction onClick = null, bool active = true)
    {
        // Every button also gets an Image. A listener is added only when onClick is given, so
        // buttons such as BtnSingleplayer get none here.
        var button = Ui(name, parent, active).AddComponent<Button>();
        button.gameObject.AddComponent<Image>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static System.Collections.Generic.List<Sprite> Sprites(int n)
    {
        var list = new System.Collections.Generic.List<Sprite>();
        // Each entry is a new blank Sprite; n = 0 returns an empty list.
        for (int i = 0; i < n; i++) list.Add(new Sprite());
        return list;
    }
}
