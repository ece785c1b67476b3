// The gameplay scene ("Loading", a campaign level) and the prefabs it spawns: the level prefabs Level1..Level10 built
// from the level design data, and the "Pools" pool's enemies, bullets, bonuses and effects.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The "Pools" pool's prefabs, by the names the scripts spawn them by (and the player's take-bonus effect).
    static readonly string[] PlayerBullets = { "BullPlayer", "BullPlayerNew2", "Rocket", "RocketMiniShip", "fireball" };
    /// <summary>
    /// Each name here becomes a prefab that holds only a ParticleSystem (see the loop below).
    /// "Explosion" and "EffTakeBonus" are the same names the player and the boss load with
    /// Resources.Load further down.
    /// </summary>
    static readonly string[] Effects =
    {
        "Explosion", "ExplosionSpecial", "EffBossHit", "EffHitBull8", "EffHitBull8Skin1", "EffDie", "EffHitBull7", "EffHitBull10",
        "EffHitShield", "FxEnemyTele", "FxNotiTele", "FxEnemyBombDestroy", "EffTakeBonus"
    };
    // The enemy ships' looks (Enemy.typeEnemy); a level's ships take them in turn, wave by wave.
    const int EnemyTypes = 10;

    /// <summary>
    /// Registers a factory for every prefab the gameplay spawns by name. Each factory builds a new
    /// GameObject each time it is invoked.
    /// </summary>
    static void GameplayPrefabs()
    {
        EngineHost.RegisterPrefab("EnemyNew", EnemyPrefab);
        // The lucky enemy is the ordinary EnemyNew build, renamed and flagged isLucky. LuckyShip
        // spawns it by this exact name through SpawnEnemy.enemyName.
        EngineHost.RegisterPrefab("EnemyLucky", () =>
        {
            GameObject lucky = EnemyPrefab();
            lucky.name = "EnemyLucky";
            lucky.GetComponent<Enemy>().isLucky = true;
            return lucky;
        });
        foreach (string name in PlayerBullets)
        {
            // Each factory captures its own copy of the name, so it builds the bullet it was
            // registered for.
            string bullet = name;
            // Player bullets carry the tag "bull" and a BulletController; the enemy bullet and the
            // rock below carry "Ebull". The tag is how a hit tells which side fired.
            EngineHost.RegisterPrefab(bullet, () => Bullet(bullet, "bull").AddComponent<BulletController>().gameObject);
        }
        // Enemy guns in EnemyPrefab load this prefab by the name "BullEnemy".
        EngineHost.RegisterPrefab("BullEnemy", () => Bullet("BullEnemy", "Ebull").AddComponent<EBull>().gameObject);
        EngineHost.RegisterPrefab("Rock", () => Bullet("Rock", "Ebull").AddComponent<Stone>().gameObject);
        EngineHost.RegisterPrefab("Bonus", BonusPrefab);
        EngineHost.RegisterPrefab("BonusMini", BonusMiniPrefab);
        EngineHost.RegisterPrefab("BonusQuest", BonusQuestPrefab);
        EngineHost.RegisterPrefab("BonusLucky", BonusLuckyPrefab);
        foreach (string name in Effects)
        {
            string effect = name;
            // An effect is an empty object with a ParticleSystem, named as its spawners ask for
            // it.
            EngineHost.RegisterPrefab(effect, () => Obj(effect, null).AddComponent<ParticleSystem>().gameObject);
        }
        // A level prefab for each built-in level of the level design data, with as many waves as the data gives it.
        LitJson.JsonData levels = LoadLevelDesign.loadData("01 QuarelixJson/LevelDesign");
        // Reads the first BuiltInLevels entries of the design data, so the data must hold at least
        // that many. For example, an entry with "level" 3 and a five-item "listWave" registers
        // "Level3" with five waves.
        for (int i = 0; i < BuiltInLevels; i++)
        {
            // level and waves are declared inside the loop, so each factory keeps its own pair.
            int level = int.Parse(levels[i]["level"].ToString()), waves = levels[i]["listWave"].Count;
            EngineHost.RegisterPrefab("Level" + level, () => LevelPrefab(level, waves));
        }
    }

    // A campaign level: GameManager loads the prefab "Level" + GameManager.levelScene.
    static void Loading() => Gameplay(gameManager => gameManager.isCampaign = true);

    // The gameplay scene; mode sets the GameManager's mode, and what that mode adds to the scene, before it starts;
    // endDialog builds the win and lose dialogs of that mode (by default the campaign's).
    static void Gameplay(System.Action<GameManager> mode, System.Action<GameObject, bool, TimeController> endDialog = null)
    {
        Managers();
        // Needs a camera tagged MainCamera already in the scene. At z -10 it looks at the z 0
        // plane, where every object built here is placed.
        Camera.main.transform.position = new Vector3(0, 0, -10);
        var cameraFollow = Camera.main.gameObject.AddComponent<CameraFollow>();
        Camera.main.gameObject.AddComponent<MGFrameRateLimit>();
        Background();
        new GameObject("FBManager").AddComponent<FBManager>();
        new GameObject("EventBackButton").AddComponent<EventBackButton>().type = 1;
        // The loading object starts hidden; WaitScene holds it.
        new GameObject("WaitScene").AddComponent<WaitScene>().objLoading = Obj("ObjLoading", null, false);
        var time = new GameObject("TimeController").AddComponent<TimeController>();

        // The pool is built inactive so SpawnPool's Awake runs only on activation, after poolName
        // is set. Unity defers Awake for components added to an inactive object.
        var pools = Obj("Pools", null, false);
        pools.AddComponent<SpawnPool>().poolName = "Pools";
        pools.SetActive(true);

        // The enemy attack design gets two mirrored fly paths.
        var design = new GameObject("EnemyAttackDesign").AddComponent<EnemyAttackDesign>();
        design.path = new List<EnemyFlyPath>();
        // With side -1, path 0 runs (-3,2), (-1.5,-1), (1.5,-3), (2.5,-1), (0,1): it crosses the
        // screen low and returns to the middle. Path 1 is its mirror image.
        for (int p = 0; p < 2; p++)
        {
            float side = p == 0 ? -1 : 1;
            design.path.Add(Path("FlyPath" + p, design.transform,
                new Vector3(side * 3, 2, 0), new Vector3(side * 1.5f, -1, 0), new Vector3(-side * 1.5f, -3, 0), new Vector3(-side * 2.5f, -1, 0), new Vector3(0, 1, 0)));
        }

        var bossName = new GameObject("NameBossView");
        bossName.AddComponent<SpriteRenderer>();
        var nameView = bossName.AddComponent<NameBossView>();
        nameView.nameBoss = Obj("NameBoss", bossName.transform).AddComponent<TextMesh>();
        // EndlessRun and EventLevel assign BossNames again from their mode callbacks. This works
        // because FindObjectOfType finds this object, which is active.
        nameView.listName = BossNames;
        var crystal = new GameObject("DropCrystalView").AddComponent<DropCrystalView>();
        // The crystal drop's view starts hidden.
        crystal.view = Obj("View", crystal.transform, false);

        // The game starts before the ship, which in a random-ship match hides itself until its ship is drawn.
        var gameManager = Obj("GameManager", null, false).AddComponent<GameManager>();
        // The player is built before the UI, because the talk bubble below follows its transform.
        GameObject player = PlayerObject();

        Transform canvas = Ui("Canvas", null).transform;
        Wallet(canvas);
        Rewards(canvas);
        Popups(canvas);
        // The power text shown on the canvas.
        var power = Ui("PowerController", canvas).AddComponent<PowerController>();
        power.mesh = Label("TextPower", power.transform);
        var talk = Ui("UIShipTalk", canvas).AddComponent<UIShipTalk>();
        talk.objTalk = Ui("Talk", talk.transform, false);
        // The bubble follows the ship on the screen, at the right of its top.
        var stick = talk.gameObject.AddComponent<MGStickGUItoWorld>();
        // The bubble's anchor is the player's ship, raised 0.6 units above it.
        stick.targetWorldObject = player.transform;
        stick.offset = new Vector3(0, 0.6f, 0);
        ((RectTransform)talk.transform).sizeDelta = new Vector2(100, 100);
        // PositionAlign places the talk panel inside the bubble's 100x100 rect, measured from its
        // left.
        var align = talk.objTalk.AddComponent<PositionAlign>();
        align.fromLeft = true;
        align.parent = (RectTransform)talk.transform;
        align.myTransform = (RectTransform)talk.objTalk.transform;
        talk.imgItem = Ui("ImageItem", talk.objTalk.transform).AddComponent<Image>();
        // One item sprite for each thing the bubble can show.
        talk.listSprItem = Sprites(11);
        talk.txtValue = Label("TextValue", talk.objTalk.transform);
        Boosters(player);
        // A null endDialog falls back to the campaign's EndDialog. EventLevel passes EventDialog
        // instead, and GameplayUi calls it once for the win dialog and once for the lose dialog.
        UIGameplay ui = GameplayUi(canvas, cameraFollow, time, endDialog ?? EndDialog);
        // The in-game buttons share BotContent with the score and the quest progress.
        InGameButtons(ui.BotContent.transform);
        GameplayPopups(canvas);
        DroneMissionResult(ui, time);

        // The GameManager gets every reference while its object is still inactive, so its Awake
        // sees them all set.
        gameManager.uiGameplayController = ui;
        gameManager.player = player;
        gameManager.timeController = time;
        gameManager.trapManager = Obj("TrapManager", null, false).AddComponent<TrapManager>();
        gameManager.groupLife = Obj("GroupLife", null).AddComponent<GroupLife>();
        // Three lives, each hidden until the game shows it.
        gameManager.groupLife.lifes = new GameObject[3];
        for (int i = 0; i < 3; i++) gameManager.groupLife.lifes[i] = Obj("Life" + i, gameManager.groupLife.transform, false);
        gameManager.fxSpecialMode = Obj("FxSpecialMode", gameManager.transform, false);
        gameManager.fxSpecialSkin = Obj("FxSpecialSkin", gameManager.transform, false);
        // mode runs last, after every field is set. EndlessRun, for example, reads
        // uiGameplayController and builds a level prefab.
        mode(gameManager);
        // Activating the object is what runs GameManager's Awake, OnEnable and Start, so this must
        // stay the final step.
        gameManager.gameObject.SetActive(true);
    }

    // The player's ship: one child per ship type, the eight drones beside it, and its shields and effects.
    static GameObject PlayerObject()
    {
        // The object stays inactive until everything is attached, so Player's and
        // PlayerController's Awake see filled arrays.
        var go = Obj("Player", null, false);
        go.tag = "Player";
        go.transform.position = new Vector3(0, -4, 0);
        // A kinematic Rigidbody2D with a trigger collider lets the ship get trigger events from
        // bullets and drops without physics pushing it.
        var hitBox = go.AddComponent<BoxCollider2D>();
        hitBox.isTrigger = true;
        hitBox.size = new Vector2(0.6f, 0.6f);
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        var player = go.AddComponent<Player>();
        var controller = go.AddComponent<PlayerController>();
        Transform t = go.transform;
        // Ship i+1 sits at index i. Only Ship1 starts active, and each ship is given its look by
        // ShipSkin.
        player.playerType = new GameObject[10];
        for (int i = 0; i < 10; i++) ShipSkin(player.playerType[i] = Obj("Ship" + (i + 1), t, i == 0));
        player.miniShip = new GameObject[8];
        // Drones are numbered 1 to 8 through idMini.
        for (int i = 0; i < 8; i++)
        {
            player.miniShip[i] = Obj("Drone" + (i + 1), t, false);
            var drone = player.miniShip[i].AddComponent<MiniShipController>();
            drone.idMini = i + 1;
            // The eighth drone fires no bullets. Its damage comes from the trigger "Beam" child
            // tagged "bullDrone8".
            if (i == 7)
            {
                drone.bulletName = "";
                var beam = Obj("Beam", drone.transform);
                beam.tag = "bullDrone8";
                beam.AddComponent<BoxCollider2D>().isTrigger = true;
                drone.beam = beam.AddComponent<BulletDrone8>();
            }
        }
        player.safeZone = Obj("SafeZone", t, false);
        player.safeSpaceShip8 = Obj("SafeSpaceShip8", t, false);
        // Loaded by the names that GameplayPrefabs registers.
        player.explo = Resources.Load<GameObject>("Explosion");
        player.exTakeBonus = Resources.Load<GameObject>("EffTakeBonus");
        player.goldenWingsEff = Obj("GoldenWings", t, false);
        player.cooldownGolden = Obj("CooldownGolden", t, false);
        controller.fxBeFrozen = Obj("FxBeFrozen", t, false);
        controller.fxFireSheild = Obj("FxFireSheild", t, false);

        // The lasers of ship 5 (one per skin), the fire of ship 9 and the lasers of ship 10.
        Transform ship5 = player.playerType[4].transform;
        // The laser arrays run in parallel: index s holds skin s's laser object, lines, particles
        // and LineBasedLaser.
        int skins = 3;
        player.laserSkills = new GameObject[skins];
        player.lazeMain = new LineRenderer[skins];
        player.lazeVien = new LineRenderer[skins];
        player.psLaserMuzzle5 = new ParticleSystem[skins];
        player.psLaserImpact5 = new ParticleSystem[skins];
        player.lbls5 = new TwoDLaserPack.LineBasedLaser[skins];
        for (int s = 0; s < skins; s++)
        {
            // Each skin's laser starts hidden under ship 5.
            Transform skill = (player.laserSkills[s] = Obj("LaserSkill" + s, ship5, false)).transform;
            player.lazeMain[s] = Obj("LazeMain", skill).AddComponent<LineRenderer>();
            player.lazeVien[s] = Obj("LazeVien", skill).AddComponent<LineRenderer>();
            player.psLaserMuzzle5[s] = Obj("Muzzle", skill).AddComponent<ParticleSystem>();
            player.psLaserImpact5[s] = Obj("Impact", skill).AddComponent<ParticleSystem>();
            player.lbls5[s] = skill.gameObject.AddComponent<TwoDLaserPack.LineBasedLaser>();
        }
        Transform ship9 = player.playerType[8].transform;
        player.ship9MainFire = Obj("MainFire", ship9).transform;
        player.ship9HeadFire = Obj("HeadFire", ship9).transform;
        player.imgMainFire = player.ship9MainFire.gameObject.AddComponent<SpriteRenderer>();
        player.imgHeadFire1 = Obj("HeadFire1", player.ship9HeadFire).AddComponent<SpriteRenderer>();
        player.imgHeadFire2 = Obj("HeadFire2", player.ship9HeadFire).AddComponent<SpriteRenderer>();
        // One main fire sprite and one head fire sprite for each skin.
        player.sprMain = Sprites(skins);
        player.sprHead = Sprites(skins);
        Transform ship10 = player.playerType[9].transform;
        player.ship10Controller = ship10.gameObject.AddComponent<Ship10Controller>();
        // These four line renderers are shared with ship 10's skin below, so Player and
        // MGShipSkin10 drive the same lasers.
        player.lazeMainLeft10 = Obj("LazeMainLeft", ship10).AddComponent<LineRenderer>();
        player.lazeMainRight10 = Obj("LazeMainRight", ship10).AddComponent<LineRenderer>();
        player.lazeVienLeft10 = Obj("LazeVienLeft", ship10).AddComponent<LineRenderer>();
        player.lazeVienRight10 = Obj("LazeVienRight", ship10).AddComponent<LineRenderer>();
        // Ship 1's sides, which its animation tilts together: its clip's event tells them to.
        var sides = player.playerType[0].AddComponent<MGSpaceshipAnimEvent>();
        // Two animators, one for each side of ship 1.
        sides.sides = new[] { Obj("SideLeft", player.playerType[0].transform).AddComponent<Animator>(), Obj("SideRight", player.playerType[0].transform).AddComponent<Animator>() };
        var fly = new AnimationClip { name = "Fly", wrapMode = WrapMode.Loop };
        // One second into the looping Fly clip, the event calls PlaySideAnim with "Tilt".
        fly.AddEvent(new AnimationEvent { time = 1f, functionName = nameof(MGSpaceshipAnimEvent.PlaySideAnim), stringParameter = "Tilt" });
        var shipAnimation = new RuntimeAnimatorController { name = "Ship1" };
        shipAnimation.AddState(fly);
        // ShipSkin added this Animator to every ship, so GetComponent finds it on ship 1.
        player.playerType[0].GetComponent<Animator>().runtimeAnimatorController = shipAnimation;
        // The cast holds because ShipSkin gives only the object named "Ship10" (i = 9, i + 1 = 10)
        // an MGShipSkin10.
        var skin10 = (MGShipSkin10)player.playerType[9].GetComponent<MGShipSkinController>().skins[0];
        skin10.skillShip10 = Obj("SkillShip10", skin10.transform, false);
        skin10.animShip10 = skin10.skillShip10.AddComponent<Animator>();
        skin10.lazeMainLeft10 = player.lazeMainLeft10;
        skin10.lazeMainRight10 = player.lazeMainRight10;
        skin10.lazeVienLeft10 = player.lazeVienLeft10;
        skin10.lazeVienRight10 = player.lazeVienRight10;
        // Activating the player runs the Awake of all its components at once.
        go.SetActive(true);
        return go;
    }

    // A ship's look (MGShipSkin; ship 10's its own) and the ship's animator, which the look holds back until the ship
    // takes control; dying, the look breaks into pieces.
    static void ShipSkin(GameObject ship)
    {
        var controller = ship.AddComponent<MGShipSkinController>();
        var look = Obj("Skin", ship.transform);
        // The choice rests on the exact name "Ship10".
        MGShipSkin skin = ship.name == "Ship10" ? look.AddComponent<MGShipSkin10>() : look.AddComponent<MGShipSkin>();
        controller.skins = new[] { skin };
        // The Animator goes on the ship itself, not on the Skin child, and the skin keeps a
        // reference to it.
        skin.anim = ship.AddComponent<Animator>();
        // Three hidden pieces, each with a renderer of its own.
        skin.deadExpPieces = new GameObject[3];
        for (int i = 0; i < skin.deadExpPieces.Length; i++)
        {
            skin.deadExpPieces[i] = Obj("Piece" + i, look.transform, false);
            skin.deadExpPieces[i].AddComponent<SpriteRenderer>();
        }
    }

    // The in-game UI: the pause button, the score, the end dialogs (win, lose, save me) and their buttons.
    static UIGameplay GameplayUi(Transform canvas, CameraFollow cameraFollow, TimeController time,
        System.Action<GameObject, bool, TimeController> endDialog)
    {
        var ui = Ui("UIGameplay", canvas).AddComponent<UIGameplay>();
        Transform t = ui.transform;
        ui.mCamera = cameraFollow;
        ui.btnPause = Button("BtnPause", t);
        // BotContent holds the score and the quest progress, and the caller adds the in-game
        // buttons to it.
        ui.BotContent = Ui("BotContent", t);
        ui.bgVideo = Ui("BgVideo", t, false);
        ui.bgGame = Ui("BgGame", t);
        ui.bgDark = Ui("BgDark", t, false);
        ui.fxWin = Ui("FxWin", t, false);
        ui.fxLose = Ui("FxLose", t, false);
        ui.scoreController = Ui("Score", ui.BotContent.transform).AddComponent<Score>();
        ui.scoreController.txtScore = Label("TextScore", ui.scoreController.transform);
        ui.uiQuest = Ui("UIQuestProgress", ui.BotContent.transform, false).AddComponent<UIQuestProgress>();
        ui.uiQuest.imgQuest = Ui("ImageQuest", ui.uiQuest.transform).AddComponent<Image>();
        // One quest sprite for each quest kind.
        ui.uiQuest.listSprQuest = Sprites(10);
        ui.uiQuest.txtProgress = Label("TextProgress", ui.uiQuest.transform);

        // endDialog adds its component and texts first; then the win buttons are added to the same
        // dialog.
        ui.dialogWin = Ui("DialogWin", t, false);
        endDialog(ui.dialogWin, true, time);
        ui.btnHomeWin = Button("BtnHomeWin", ui.dialogWin.transform);
        ui.btnHome = Button("BtnHome", ui.dialogWin.transform);
        ui.btnReplayWin = Button("BtnReplayWin", ui.dialogWin.transform);
        ui.btnNext = Button("BtnNext", ui.dialogWin.transform);
        // Double gold sits inside the win dialog. Its buttons start hidden, and the bonus button
        // carries the gold and crystal texts.
        var doubleGold = Ui("UIDoubleGold", ui.dialogWin.transform).AddComponent<UIDoubleGold>();
        ui.uiDoubleGold = doubleGold;
        doubleGold.txtDoubleGold = Label("TextDoubleGold", doubleGold.transform);
        doubleGold.btnDouble = Button("BtnDouble", doubleGold.transform, null, false);
        doubleGold.btnBonus = Button("BtnBonus", doubleGold.transform, null, false);
        doubleGold.txtBonusGold = Label("TextBonusGold", doubleGold.btnBonus.transform);
        doubleGold.objCrystal = Ui("Crystal", doubleGold.btnBonus.transform);
        doubleGold.txtBonusCrystal = Label("TextBonusCrystal", doubleGold.objCrystal.transform);

        ui.dialogLose = Ui("DialogLose", t, false);
        // The lose dialog is built in the same order as the win dialog.
        endDialog(ui.dialogLose, false, time);
        ui.btnUpgrade = Button("BtnUpgrade", ui.dialogLose.transform);
        ui.btnHomeLose = Button("BtnHomeLose", ui.dialogLose.transform);
        ui.btnReplayLose = Button("BtnReplayLose", ui.dialogLose.transform);
        ui.btnHelp = Button("BtnHelp", ui.dialogLose.transform);

        ui.uiRecommend = Ui("UIRecommendInGame", t).AddComponent<UIRecommendInGame>();
        // The recommendation panel starts hidden and has one ship sprite for each ship.
        ui.uiRecommend.panelRecommend = Ui("PanelRecommend", ui.uiRecommend.transform, false);
        ui.uiRecommend.imgShip = Ui("ImageShip", ui.uiRecommend.panelRecommend.transform).AddComponent<Image>();
        ui.uiRecommend.sprShips = Sprites(10);
        ui.uiRecommend.btnRecommend = Button("BtnRecommend", ui.uiRecommend.panelRecommend.transform);

        ui.dialogSaveMe = Ui("DialogSaveMe", t, false);
        var saveMe = ui.dialogSaveMe.AddComponent<UISaveMe>();
        saveMe.txtCountDown = Label("TextCountDown", saveMe.transform);
        saveMe.txtGoldCost = Label("TextGoldCost", saveMe.transform);
        saveMe.btnSkip = Button("BtnSkip", saveMe.transform);
        // The three revive buttons call UIGameplay directly: gold, crystal and video.
        Button("BtnRelifeGold", saveMe.transform, ui.ClickRelifeGold);
        Button("BtnRelifeCrystal", saveMe.transform, ui.ClickRelifeCrystal);
        Button("BtnRelifeVideo", saveMe.transform, ui.ClickRelifeVideo);
        ui.txtRelifeCrystal = Label("TextRelifeCrystal", saveMe.transform);

        ui.dialogOutOfTime = Ui("DialogOutOfTime", t, false);
        // These dialogs start empty. A mode fills the one it uses; LoadingEndLess, for example,
        // adds DialogEndless to dialogEndless.
        ui.dialogEndless = Ui("DialogEndless", t, false);
        ui.dialogSpecialResult = Ui("DialogSpecialResult", t, false);
        ui.dialogSpecialDroneResult = Ui("DialogSpecialDroneResult", t, false);
        return ui;
    }

    // A win or lose dialog's texts: the time played, the gold of the level and of its boss, and their total.
    static void EndDialog(GameObject dialog, bool isWin, TimeController time)
    {
        var end = dialog.AddComponent<UIEndgameController>();
        end.isWin = isWin;
        end.time = time;
        end.txtTime = Label("TextTime", dialog.transform);
        end.txtGold = Label("TextGold", dialog.transform);
        end.txtGoldBoss = Label("TextGoldBoss", dialog.transform);
        end.txtTotalGold = Label("TextTotalGold", dialog.transform);
        // GoldDoubleView gets the same total text the dialog writes to.
        end.txtTotalGold.gameObject.AddComponent<GoldDoubleView>().txtGold = end.txtTotalGold;
        end.txtMode = Label("TextMode", dialog.transform);
        end.txtLevel = Label("TextLevel", dialog.transform);
        end.ui = Ui("Ui", dialog.transform, false);
        // The share button starts hidden.
        end.btnShare = Button("BtnShare", dialog.transform, null, false);
    }

    // The popups of the level: pause, the revive pause, replay, rating, the recommendations.
    static void GameplayPopups(Transform canvas)
    {
        var pause = Ui("UIPause", canvas, false).AddComponent<UIPause>();
        pause.btnResume = Button("BtnResume", pause.transform);
        pause.btnHome = Button("BtnPauseHome", pause.transform);
        var pauseAds = Ui("DialogPauseAds", canvas, false).AddComponent<DialogPauseAds>();
        pauseAds.btnResume = Button("BtnContinue", pauseAds.transform);
        // The same play popup the endless screen builds.
        PlayPopup(canvas);
        var rate = Ui("DialogRateGame", canvas, false).AddComponent<DialogRateGame>();
        rate.btnRate = Button("BtnRate", rate.transform);
        rate.btnLater = Button("BtnLater", rate.transform);
        var gun = Ui("UIRecommnedGun", canvas, false).AddComponent<UIRecommnedGun>();
        gun.imgShip = Ui("ImageShip", gun.transform).AddComponent<Image>();
        // One ship sprite for each ship.
        gun.sprShips = Sprites(10);
        gun.btnGo = Button("BtnGo", gun.transform);
        gun.btnClose = Button("BtnCloseGun", gun.transform);
        var special = Ui("UILevelSpecial", canvas, false).AddComponent<UILevelSpecial>();
        special.txtLevel = Label("TextLevel", special.transform);
        special.objPassed = Ui("Passed", special.transform, false);
        special.btnPlay = Button("BtnPlaySpecial", special.transform);
        special.btnClose = Button("BtnCloseSpecial", special.transform);
    }

    // The background behind the level: its picture and its stars, each on the sorting layer set for it, the stars
    // thinned while the frame rate is low.
    static void Background()
    {
        var bg = Obj("Background", null);
        var picture = bg.AddComponent<SpriteRenderer>();
        var layer = bg.AddComponent<MGSetRendererLayer>();
        // The chained assignment gives the renderer and MGSetRendererLayer the same layer and
        // order.
        picture.sortingLayerName = layer.layerId = "Background";
        picture.sortingOrder = layer.layerIndex = -10;
        var stars = Obj("Stars", bg.transform).AddComponent<ParticleSystem>();
        var starsLook = stars.gameObject.AddComponent<ParticleSystemRenderer>();
        var props = stars.gameObject.AddComponent<MGSetParticleProps>();
        starsLook.sortingLayerName = props.sortingLayer = "Background";
        // The stars use order -5 on the same layer, so they draw over the picture at -10.
        starsLook.sortingOrder = props.sortingOrder = -5;
        // MGOptimize_Particle is handed the star system it controls.
        stars.gameObject.AddComponent<MGOptimize_Particle>().ps = stars;
        stars.Play();
    }

    // ---- prefabs ----

    // An enemy ship of a wave: its body (whose image ImageChange sets by the ship's type), its shield, its fire and
    // frozen effects, its health bar, and its two guns: the lock-on gun of a fly attack and the burst it fires dying.
    static GameObject EnemyPrefab()
    {
        // Built active, unlike the scene objects, so a spawned enemy runs at once.
        var root = Obj("EnemyNew", null);
        var enemy = root.AddComponent<Enemy>();
        root.AddComponent<EnemyFly>();
        var box = root.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.8f, 0.8f);
        Transform body = Obj("Body", root.transform).transform;
        body.gameObject.AddComponent<Animator>();
        var image = Obj("Image", body);
        enemy.sprBody = image.AddComponent<SpriteRenderer>();
        // Ten sprites, one per enemy look. That covers every typeEnemy LevelPrefab gives, since
        // (level + w + g) % 10 runs 0 to 9.
        image.AddComponent<ImageChange>().listSprite = Sprites(EnemyTypes).ToArray();
        enemy.sprLeft = Obj("Left", image.transform).AddComponent<SpriteRenderer>();
        enemy.sprRight = Obj("Right", image.transform).AddComponent<SpriteRenderer>();
        enemy.white = Color.white;
        enemy.red = Color.red;
        enemy.objShield = Obj("Shield", root.transform, false);
        enemy.fxFire = Obj("FxFire", root.transform, false);
        enemy.fxFrozenAtt = Obj("FxFrozenAtt", root.transform, false);
        enemy.frozenObj = Obj("Frozen", root.transform, false);
        enemy.frozenSpr = enemy.frozenObj.AddComponent<SpriteRenderer>();
        // Three frozen sprites.
        enemy.sprFrozen = Sprites(3).ToArray();
        enemy.posReturn = Obj("PosReturn", root.transform).transform;
        // The fast-attack return point is y 8, above the y 7 where the level paths begin.
        enemy.posReFastAttack = new Vector3(0, 8, 0);
        enemy.healthBar = Bar("HealthBar", root.transform);

        GameObject bullet = Resources.Load<GameObject>("BullEnemy");
        // The fly gun starts inactive: one lock-on bullet at speed 4, then 1.5 seconds before the
        // list repeats.
        enemy.flyWeapon = Obj("FlyWeapon", root.transform, false).AddComponent<UbhShotCtrl>();
        enemy.ubhShotFly = enemy.flyWeapon.gameObject.AddComponent<UbhLinearLockOnShot>();
        enemy.ubhShotFly._BulletPrefab = bullet;
        enemy.ubhShotFly._BulletNum = 1;
        enemy.ubhShotFly._BulletSpeed = 4f;
        enemy.flyWeapon._ShotList = new List<UbhShotCtrl.ShotInfo> { new UbhShotCtrl.ShotInfo { _ShotObj = enemy.ubhShotFly, _AfterDelay = 1.5f } };
        // The death burst is active but not looping, so one activation fires its single shot of
        // three bullets once.
        enemy.fireSpecial = Obj("FireSpecial", root.transform).AddComponent<UbhShotCtrl>();
        enemy.fireSpecial._Loop = false;
        var burst = enemy.fireSpecial.gameObject.AddComponent<UbhLinearLockOnShot>();
        burst._BulletPrefab = bullet;
        burst._BulletNum = 3;
        burst._BulletSpeed = 4f;
        enemy.fireSpecial._ShotList = new List<UbhShotCtrl.ShotInfo> { new UbhShotCtrl.ShotInfo { _ShotObj = burst, _AfterDelay = 0.5f } };
        // ubhAimFire and fireSpecial are the same controller.
        enemy.ubhAimFire = enemy.fireSpecial;
        return root;
    }

    // A bullet (or a falling rock): a trigger collider moving with a kinematic body, by the tag the hit reads.
    static GameObject Bullet(string name, string tag)
    {
        var go = Obj(name, null);
        go.tag = tag;
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        // A 0.2 by 0.4 hit box on a kinematic body, which moves without gravity.
        box.size = new Vector2(0.2f, 0.4f);
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    // A bonus that jumps out of a dead enemy and falls: a trigger collider on a body with gravity.
    static GameObject Drop(string name)
    {
        var go = Obj(name, null);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        // Unlike bullets, the body is dynamic, so gravity at half scale pulls the bonus down.
        go.AddComponent<Rigidbody2D>().gravityScale = 0.5f;
        return go;
    }

    static GameObject BonusPrefab()
    {
        GameObject go = Drop("Bonus");
        var bonus = go.AddComponent<BonusController>();
        bonus.sprBonus = go.GetComponent<SpriteRenderer>();
        // Twelve bonus sprites; the three prefabs below use 8, 10 and 11.
        bonus.listSprBonus = Sprites(12);
        return go;
    }

    static GameObject BonusMiniPrefab()
    {
        GameObject go = Drop("BonusMini");
        var bonus = go.AddComponent<BonusMiniController>();
        bonus.sprBonus = go.GetComponent<SpriteRenderer>();
        bonus.listSprMini = Sprites(8);
        return go;
    }

    static GameObject BonusQuestPrefab()
    {
        GameObject go = Drop("BonusQuest");
        var quest = go.AddComponent<ItemQuestController>();
        quest.sprQuest = go.GetComponent<SpriteRenderer>();
        quest.listSprQuest = Sprites(10);
        return go;
    }

    static GameObject BonusLuckyPrefab()
    {
        GameObject go = Drop("BonusLucky");
        var lucky = go.AddComponent<ItemLuckyController>();
        // Here the renderer is on an "Image" child, not on the root's SpriteRenderer from Drop.
        lucky.sprBonus = Obj("Image", go.transform).AddComponent<SpriteRenderer>();
        lucky.listSprLucky = Sprites(11);
        // One scale of 1 for each of the 11 lucky sprites.
        lucky.scaleItem = new List<float>();
        for (int i = 0; i < 11; i++) lucky.scaleItem.Add(1f);
        return go;
    }

    // A campaign level, from the level design data: as many waves as the data gives the level. Each wave has two groups
    // flying in from the top corners, along their paths, to their places in two rows; the ships grow stronger and
    // more numerous with the level and the wave. A boss level (every fourth) ends with its boss, in a holder of its own
    // with its health bar, and a group around it.
    static GameObject LevelPrefab(int level, int waveCount)
    {
        var root = Obj("Level" + level, null);
        var manager = root.AddComponent<LevelManager>();
        manager.waves = new List<GameObject>();
        for (int w = 1; w <= waveCount; w++)
        {
            // Waves start hidden, and LevelManager keeps them in order.
            var wave = Obj("Wave" + w, root.transform, false);
            manager.waves.Add(wave);
            // Only the last wave of a level divisible by 4 has a boss: level 8 with 10 waves, wave
            // 10. The endless run's LevelPrefab(4, 10) therefore always ends on a boss wave.
            bool bossWave = level % 4 == 0 && w == waveCount;
            // Integer division: groups get 3 ships once level + w reaches 8, and 2 before that.
            // Level 1 gives 2 for waves 1 to 6 and 3 from wave 7.
            int perGroup = Mathf.Min(2 + (level + w) / 8, 3);
            for (int g = 0; g < 2; g++)
            {
                float side = g == 0 ? -1 : 1;
                var group = Obj("Group" + g, wave.transform);
                var spawn = group.AddComponent<SpawnEnemy>();
                // Group 0 enters from (-4,7) through (-2.5,4) to (-0.5,3); group 1 takes the
                // mirrored path.
                spawn.path = Path("Path", group.transform, new Vector3(side * 4, 7, 0), new Vector3(side * 2.5f, 4, 0), new Vector3(side * 0.5f, 3, 0));
                spawn.listPos = new List<Transform>();
                // In a boss wave both groups hold y 1.2, below the boss. Otherwise group 0 holds
                // 2.6 and group 1 holds 1.7.
                float y = bossWave ? 1.2f : 2.6f - 0.9f * g;
                for (int i = 0; i < perGroup; i++)
                {
                    var place = Obj("Pos" + i, group.transform);
                    // Ships sit at x 0.45, 1.35 and 2.25 from the middle, mirrored by side.
                    place.transform.position = new Vector3(side * (0.45f + 0.9f * i), y, 0);
                    spawn.listPos.Add(place.transform);
                }
                // Level 1, wave 1 gives type 2 for group 0 and 3 for group 1.
                spawn.typeEnemy = (level + w + g) % EnemyTypes;
                // Level 3, wave 2: 10 + 6 + 2 = 18 hp.
                spawn.hp = 10 + 2 * level + w;
                spawn.point = 10 * level;
                spawn.speedBullet = 3f + 0.1f * level;
                // The firing interval shrinks by 0.15 per level and reaches its floor of 1 at
                // level 20: level 10 gives 2.5.
                spawn.timeLoop = Mathf.Max(4f - 0.15f * level, 1f);
                // From level 5, only group 1 of every fifth wave is shielded; with 10 waves that
                // means waves 5 and 10.
                spawn.isShield = level >= 5 && w % 5 == 0 && g == 1;
            }
            // The boss is added after the groups, into the same wave.
            if (bossWave) Boss(wave.transform, level);
            if (w == 1) LuckyShip(wave.transform);
        }
        return root;
    }

    // The lucky ship of a level's first wave: one flies in to the top, leaves after a while; killed, it drops BonusLucky.
    static void LuckyShip(Transform wave)
    {
        // One lucky ship flies straight down the middle, from y 7 to y 4.5, and holds at (0, 3.8).
        var spawn = Obj("LuckyGroup", wave).AddComponent<SpawnEnemy>();
        spawn.enemyName = "EnemyLucky";
        spawn.path = Path("Path", spawn.transform, new Vector3(0, 7, 0), new Vector3(0, 4.5f, 0));
        spawn.listPos = new List<Transform> { Obj("Pos", spawn.transform).transform };
        spawn.listPos[0].position = new Vector3(0, 3.8f, 0);
        spawn.hp = 300;
        // It does not fire; 300 hp makes it take a while to kill.
        spawn.isFire = false;
    }

    static void Boss(Transform wave, int level)
    {
        // The holder sits under the wave and groups the boss with its health bar.
        var holder = Obj("BossHolder", wave);
        var boss = Obj("Boss", holder.transform);
        boss.transform.localPosition = new Vector3(0, 3, 0);
        var box = boss.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(2.5f, 1.5f);
        Obj("Body", boss.transform).AddComponent<SpriteRenderer>();
        boss.AddComponent<BossMove>();
        boss.AddComponent<UbhSpaceship>()._ExplosionPrefab = Resources.Load<GameObject>("Explosion");
        var enemy = boss.AddComponent<Enemy>();
        enemy.boss = true;
        // Level 4 gives 2000 hp and 4000 points.
        enemy.hp = 500 * level;
        enemy.pointForDie = 1000 * level;
        enemy.timeDelayAnim = -1;
        // parentDes is the holder, which also holds the HpBossBar.
        enemy.parentDes = holder;
        enemy.objShield = Obj("Shield", boss.transform, false);
        enemy.healthBar = Bar("HealthBar", boss.transform);
        enemy.white = Color.white;
        enemy.red = Color.red;
        var bar = Obj("HpBossBar", holder.transform);
        // The boss's hp object lives in the holder's bar, outside the boss itself.
        enemy.hpBoss = Obj("Hp", bar.transform);
    }

    static EnemyFlyPath Path(string name, Transform parent, params Vector3[] points)
    {
        var path = Obj(name, parent).AddComponent<EnemyFlyPath>();
        path.listTrans = new List<Transform>();
        for (int i = 0; i < points.Length; i++)
        {
            var point = Obj("P" + i, path.transform);
            // Points are set in world space after parenting, so a path's shape does not depend on
            // where its parent is; listTrans keeps the given order.
            point.transform.position = points[i];
            path.listTrans.Add(point.transform);
        }
        return path;
    }

    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // worldPositionStays false keeps the child's local transform at identity under its parent.
        if (parent != null) go.transform.SetParent(parent, false);
        // A child made under an inactive object stays inactive in the hierarchy until its parent
        // is activated.
        go.SetActive(active);
        return go;
    }
}
