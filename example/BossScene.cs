// The boss mode: the boss-type menu ("BossCampaign"), the boss fight ("LoadingBoss", the gameplay scene in boss mode) and
// the boss prefabs it loads, "DataBossCampaign/LevelBoss{level}-{difficulty}": a level holding one wave, the boss.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The bosses of the boss mode, one every fourth campaign level (4, 8, ... 148): the built-in ones, then the bundled ones.
    public static readonly string[] BossNames =
    {
        "Soklo Guardian", "Crab Mothership", "Iron Hive", "Void Reaper", "Scarab Queen", "Storm Bastion", "Nebula Warden",
        "Hydra Core", "Obsidian Ark", "Plasma Leviathan", "Titan Drill", "Solar Harbinger", "Frost Colossus", "Venom Spire",
        "Quasar Tyrant", "Graviton Maw", "Eclipse Dreadnought", "Chrono Sentinel", "Abyss Monarch", "Omega Citadel",
        "Pulsar Hydra", "Ion Behemoth", "Shadow Carrier", "Magma Sovereign", "Cryo Harvester", "Rift Stalker", "Photon Kraken",
        "Dusk Juggernaut", "Nova Basilisk", "Ember Overlord", "Zenith Warship", "Vortex Mantis", "Astral Tyrant", "Nether Forge",
        "Cosmic Wyrm", "Stellar Executor", "Singularity Throne"
    };
    // The bosses built in; the later ones come in the bundles (MGLoadBundle).
    const int BuiltInBosses = 20;

    // Health of a boss by its number (from 1) and difficulty (1 easy, 2 medium, 3 hard), before the boss's own 1.8.
    public static float BossHp(int boss, int difficulty) => (2000f + 1000f * boss) * (1f + 0.5f * (difficulty - 1));

    // Each phase's share of the boss's health: phase 0 two wings, phase 1 two parts, phase 2 the core.
    const float WingShare = 0.2f, PartShare = 0.15f, CoreShare = 0.3f;
    // Phases 0 and 1 last this long (s) unless their modules die first; phase 2 lasts until the core dies.
    public const float PhaseTime = 15f;
    // The boss rests this long (s) between attacks, at the end of which it picks its next one.
    const float Rest = 1.5f;

    /// <summary>
    /// Only the built-in bosses get prefabs: 20 × 3 = 60, from "LevelBoss4-1" to "LevelBoss80-3".
    /// </summary>
    internal static void RegisterBoss()
    {
        EngineHost.RegisterScene("LoadingBoss", LoadingBoss);
        EngineHost.RegisterScene("BossCampaign", BossCampaign);
        EngineHost.RegisterPrefab("BossDrone", BossDronePrefab);
        for (int boss = 1; boss <= BuiltInBosses; boss++)
            for (int difficulty = 1; difficulty <= 3; difficulty++)
            {
                // Copies of the loop counters. A for loop's variable is shared by every pass, so
                // lambdas closing over boss and difficulty would all see 21 and 4 once the loops
                // end.
                int b = boss, d = difficulty;
                // 4 * b binds before the string +, so boss 3 at difficulty 2 registers
                // "DataBossCampaign/LevelBoss12-2", the name GameManager builds for level 12 at
                // difficulty 2.
                EngineHost.RegisterPrefab("DataBossCampaign/LevelBoss" + 4 * b + "-" + d, () => LevelBossPrefab(b, d));
            }
    }

    // A boss fight: GameManager (boss mode) loads "DataBossCampaign/LevelBoss" + levelScene + "-" + difficultLevelBoss.
    static void LoadingBoss() => Gameplay(gameManager =>
    {
        gameManager.bossCampaign = true;
        // The lookup includes inactive objects. The gameplay scene must hold a NameBossView, or
        // this throws.
        Object.FindObjectOfType<NameBossView>(true).listName = BossNames;
    }, (dialog, isWin, time) => BossDialog(dialog, isWin));

    // The end dialogs of a boss fight: the time played, and on a win the boss's gold.
    static void BossDialog(GameObject dialog, bool isWin)
    {
        var end = dialog.AddComponent<DialogBossCampaign>();
        end.isWin = isWin;
        end.timeObj = Ui("Time", dialog.transform, false);
        end.time = Label("TextTime", end.timeObj.transform);
        end.goldObj = Ui("Gold", dialog.transform, false);
        end.gold = Label("TextGold", end.goldObj.transform);
        end.ui = Ui("Ui", dialog.transform, false);
    }

    // The boss-type menu: the bosses one at a time (next, back), each with its stars, its crystals by difficulty and its
    // chest, and the three difficulties to fight it at.
    static void BossCampaign()
    {
        // The menu goes on the same canvas as the level menu that LevelMenu builds.
        Transform canvas = LevelMenu().transform.parent;
        var stars = Ui("NumStarView", canvas).AddComponent<NumStarView>();
        stars.txtStar = Label("TextStar", stars.transform);

        var menu = Ui("OnlyBossTypeManager", canvas).AddComponent<OnlyBossTypeManager>();
        Transform t = menu.transform;
        menu.txtLevelBoss = Label("TextLevelBoss", t);
        menu.next = Button("BtnNext", t);
        menu.back = Button("BtnBack", t);
        menu.stars = new GameObject[3];
        for (int i = 0; i < 3; i++) menu.stars[i] = Ui("Star" + (i + 1), t, false);
        menu.txtCurrentCrystal = new Text[3];
        for (int i = 0; i < 3; i++) menu.txtCurrentCrystal[i] = Label("TextCrystal" + (i + 1), t);
        Transform list = new GameObject("BossList").transform;
        // The bosses past these come in the bundles (MGLoadBundle): their places stay empty until downloaded.
        menu.bossListView = new CheckBoss[SyncDataUtil.TOTAL_BOSS];
        for (int i = 0; i < BuiltInBosses; i++)
        {
            var view = Obj("Boss" + (i + 1), list);
            view.AddComponent<SpriteRenderer>();
            menu.bossListView[i] = view.AddComponent<CheckBoss>();
            // Menu entry i shows level 4 × (i + 1): 4 for the first and 80 for the twentieth, the
            // same levels RegisterBoss makes prefabs for.
            menu.bossListView[i].lvBoss = 4 * (i + 1);
        }
        Button("BtnEasy", t, menu.HandleEventManagerOnClickEasy);
        Button("BtnMedium", t, menu.HandleEventManagerOnClickMedium);
        Button("BtnHard", t, menu.HandleEventManagerOnClickHard);

        var reward = Ui("UIRewardBoss", t).AddComponent<UIRewardBoss>();
        menu.uiRewardBoss = reward;
        reward.objReward = Ui("Reward", reward.transform);
        Transform r = reward.objReward.transform;
        reward.gold = Ui("Gold", r, false);
        reward.txtGold = Label("TextGold", reward.gold.transform);
        reward.chestNormal = Ui("ChestNormal", r, false);
        reward.txtNormal = Label("TextNormal", reward.chestNormal.transform);
        reward.crystal = Ui("Crystal", r, false);
        reward.txtCrystal = Label("TextCrystal", reward.crystal.transform);
        reward.chestEpic = Ui("ChestEpic", r, false);
        reward.txtEpic = Label("TextEpic", reward.chestEpic.transform);
        reward.btnClaimReward = Button("BtnClaimReward", r, reward.ClickClaimReward);
    }

    // ---- boss prefabs ----

    // The fight: a level whose only wave is the boss, in a holder with its health bar.
    static GameObject LevelBossPrefab(int boss, int difficulty)
    {
        // The same name as the last part of the registered key, e.g. "LevelBoss12-2".
        var root = Obj("LevelBoss" + 4 * boss + "-" + difficulty, null);
        var manager = root.AddComponent<LevelManager>();
        var wave = Obj("Wave1", root.transform, false);
        // The boss is the level's only wave.
        manager.waves = new List<GameObject> { wave };
        var holder = Obj("BossHolder", wave.transform);
        var bar = Obj("HpBossBar", holder.transform);
        Boss(holder, Obj("Hp", bar.transform), boss, difficulty);
        return root;
    }

    // A boss: an MGBossController whose health its modules share, in three phases. Phase 0, two wings firing down; phase 1
    // (after PhaseTime, or once the wings are dead) two parts of the boss's design; phase 2 (likewise) its core, whose death
    // is the boss's. Its animator rests between attacks and picks the next one (SwitchShotType); an attack state switches
    // its guns on, or has the modules' own animators fire them.
    static MGBossController Boss(GameObject holder, GameObject hpBar, int number, int difficulty)
    {
        // Bosses cycle through three designs. Bosses 1, 4, 7... get turrets, 2, 5, 8... the hangar
        // and shield, and 3, 6, 9... the mini-bosses. Boss 20 gives 19 % 3 = 1, the hangar.
        int design = (number - 1) % 3;
        var go = Obj("Boss", holder.transform);
        go.transform.localPosition = new Vector3(0, 3, 0);
        Transform t = go.transform;
        var body = Obj("Body", t);
        body.AddComponent<SpriteRenderer>();
        BodyIdle(body);
        var move = go.AddComponent<BossMove>();
        move.areaMin = new Vector2(-0.8f, -0.3f);
        move.areaMax = new Vector2(0.8f, 0.3f);
        go.AddComponent<MGBossMove>().jumpDuration = 1f;
        go.AddComponent<MGAnimEvent>();

        var boss = go.AddComponent<MGBossController>();
        boss.boss = true;
        // Boss 3 on hard: (2000 + 3000) × (1 + 1) = 10000. Boss 1 on easy: 3000.
        boss.hp = BossHp(number, difficulty);
        // 1000 points per boss number, so boss 5 gives 5000.
        boss.pointForDie = 1000 * number;
        boss.timeDelayAnim = -1;
        boss.parentDes = holder;
        boss.hpBoss = hpBar;
        boss.white = Color.white;
        boss.red = Color.red;
        boss.healthBar = Bar("HealthBar", t);
        // Difficulty 1 to 3 gives 1.0, 1.1 and 1.2 for bullet and animation speed.
        boss.bulletSpeedMult = 1f + 0.1f * (difficulty - 1);
        boss.animSpeedMult = 1f + 0.1f * (difficulty - 1);
        // One count per phase, matching its states with the rest included: P0_S0–P0_S2 make 3,
        // P1_S0–P1_S3 make 4 and P2_S0–P2_S4 make 5.
        boss.phaseShots = new[] { 3, 4, 5 };
        // Zero for phase 2, which has no time limit.
        boss.phaseDuration = new[] { PhaseTime, PhaseTime, 0f };
        boss.phaseAngry = new[] { false, false, true };
        boss.jumpRate = new[] { 0f, 0.1f, 0.2f };
        boss.txtPhaseTimer = Obj("PhaseTimer", t).AddComponent<Text>();
        boss.effectDeadExplosion = Obj("DeadExplosion", holder.transform, false).AddComponent<ParticleSystem>();
        boss.effectDeadExplosion.gameObject.AddComponent<MGImpactEffect>().iType = ImpactType.DeadExplosion;
        boss.deadExpPieces = new[] { body };

        // Phase 0: the wings, each firing a three-bullet burst when the boss fires its wings (P0_S1).
        var wings = new MGBaseModule[2];
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? -1 : 1;
            wings[i] = Module(i == 0 ? "WingLeft" : "WingRight", t, new Vector3(side * 1.6f, 0, 0), WingShare, new Vector2(1.2f, 0.8f));
            var fire = Obj("Fire", wings[i].transform, false).AddComponent<MGAnimFire>();
            fire.shots = new UbhBaseShot[] { Linear("Gun", fire.transform, 3, 5f, 180f) };
            // The wing's animator switches its Fire child on for the first 1.5 s of P0_S1, which
            // lasts 2 s on the boss.
            ModuleHold(wings[i], "P0_S1", "Fire", 1.5f);
            // The wing's gun sweeps as it fires, one way or the other, at its animator's speed.
            var sweep = fire.gameObject.AddComponent<MGTweenRotation>();
            sweep.relativeAnimSpeed = wings[i].directAnim;
            // One pair is picked at random each time: a sweep from -20 to 20 degrees, or back.
            sweep.randomPairs = new List<MGRotationPair>
            {
                new MGRotationPair { from = new Vector3(0, 0, -20), to = new Vector3(0, 0, 20) },
                new MGRotationPair { from = new Vector3(0, 0, 20), to = new Vector3(0, 0, -20) }
            };
        }
        // The body's spread (P0_S2): three lines fanning down.
        var spread = Obj("Spread", t, false).AddComponent<MGAnimFire>();
        spread.delay = 0.3f;
        // Four bullets each at 160, 180 and 200 degrees, a 20-degree fan either side of straight
        // down.
        spread.shots = new UbhBaseShot[] { Linear("Left", spread.transform, 4, 4f, 160f), Linear("Down", spread.transform, 4, 4f, 180f), Linear("Right", spread.transform, 4, 4f, 200f) };

        // Phase 1: the design's two parts, and its second attack.
        MGBaseModule[] parts;
        // The phase-1 attack's child name, which the boss's P1_S2 switches on. Each design puts it
        // straight under the boss, as the animator's paths are relative to the boss object.
        string phase1Attack;
        // Only the hangar design adds to it; for the other designs it stays empty.
        var phase1Only = new List<GameObject>();
        if (design == 0) parts = Turrets(t, out phase1Attack);
        else if (design == 1) parts = HangarAndShield(t, phase1Only, out phase1Attack);
        else parts = MiniBosses(t, out phase1Attack);
        FlyBy(t);

        // Phase 2: the core; it comes whole, fires aimed bursts (P2_S1) and a shuffled volley (P2_S2); its death is the boss's.
        MGBaseModule core = Module("Core", t, new Vector3(0, -0.4f, 0), CoreShare, new Vector2(1.2f, 1f), false);
        core.isCritical = true;
        core.gameObject.AddComponent<MGSetHealthOnEnable>().module = core;
        var burst = Obj("Burst", core.transform, false).AddComponent<MGAnimFire>();
        burst.shots = new UbhBaseShot[] { LockOn("Aimed", burst.transform, 3, 6f) };
        var shuffle = core.gameObject.AddComponent<MGShuffleShot>();
        shuffle.totalShotDur = 1.2f;
        shuffle.shot = Linear("Volley", core.transform, 1, 5f, 180f);
        shuffle.shotPoints = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            shuffle.shotPoints[i] = Obj("Point" + i, core.transform).transform;
            // Points at x = -1.5 to 1.5, one unit apart, just under the core.
            shuffle.shotPoints[i].localPosition = new Vector3(-1.5f + i, -0.6f, 0);
        }
        // The volley is started by the core's own animator, 0.2 s into P2_S2. The boss's P2_S2
        // holds only Body on.
        ModuleEvent(core, "P2_S2", 0.2f, "StartShooting");
        LaserMatrix(t);
        // Takes the boss object itself, not its transform, because it adds MGLaserWheel there.
        // That puts it next to the boss's Animator, whose P2_S4 events below are sent to that
        // object's scripts.
        LaserWheel(go);

        boss.phase0Objs = wings;
        boss.phase1Objs = parts;
        boss.phase2Objs = new[] { core };
        // Module built the parts active; they are switched off here until phase 1. The wings stay
        // on, and the core was built off.
        foreach (MGBaseModule part in parts) part.gameObject.SetActive(false);
        boss.phase1OnlyObjs = phase1Only.ToArray();

        boss.anim = BossAnimator(go, new Dictionary<string, (string path, float length)>
        {
            { "P0_S1", ("Body", 2f) },
            { "P0_S2", ("Spread", 2.5f) },
            { "P1_S1", ("Body", 2f) },
            { "P1_S2", (phase1Attack, 5f) },
            { "P1_S3", ("FlyBy", 4.5f) },
            { "P2_S1", ("Core/Burst", 2f) },
            { "P2_S2", ("Body", 2.5f) },
            { "P2_S3", ("LaserMatrix", 3f) },
            { "P2_S4", ("LaserWheel", 4.5f) },
        });
        // Array.Find returns null unless the table above keeps a "P2_S4" key. The four events fall
        // inside that state's 4.5 s: charges at 0, pointers at 0.8, lasers at 1.5, all hidden at
        // 4.2, which is 0.3 s before the state ends.
        AnimationClip wheel = System.Array.Find(boss.anim.runtimeAnimatorController.animationClips, c => c.name == "P2_S4");
        Event(wheel, 0f, "ShowCharges");
        Event(wheel, 0.8f, "ShowPointers");
        Event(wheel, 1.5f, "ShowLasers");
        Event(wheel, 4.2f, "HideAll");
        return boss;
    }

    // Design 0, phase 1: two turrets that turn to the player and fire at it (P1_S1); the boss's second attack throws a
    // freezing field (P1_S2).
    static MGBaseModule[] Turrets(Transform boss, out string attack)
    {
        var turrets = new MGBaseModule[2];
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? -1 : 1;
            turrets[i] = Module(i == 0 ? "TurretLeft" : "TurretRight", boss, new Vector3(side * 0.9f, -0.9f, 0), PartShare, new Vector2(0.8f, 0.8f));
            var aim = Obj("Barrel", turrets[i].transform).AddComponent<MGModuleAim>();
            aim.aimOnStart = true;
            aim.offset = 180f;
            var fire = Obj("Fire", aim.transform, false).AddComponent<MGAnimFire>();
            fire.shots = new UbhBaseShot[] { LockOn("Gun", fire.transform, 2, 6f) };
            // The path runs through Barrel because Fire hangs under the aiming barrel, not under
            // the turret.
            ModuleHold(turrets[i], "P1_S1", "Barrel/Fire", 1.5f);
        }
        var frost = Obj("FrostField", boss, false);
        // Six units below the boss. P1_S2 switches it on for 5 s.
        frost.transform.localPosition = new Vector3(0, -6f, 0);
        var field = frost.AddComponent<CircleCollider2D>();
        field.isTrigger = true;
        field.radius = 1.2f;
        frost.AddComponent<MGSetPlayerDebuff>().debuffType = PlayerDebuff.Frozen;
        frost.GetComponent<MGSetPlayerDebuff>().duration = 2f;
        attack = "FrostField";
        return turrets;
    }

    // Design 1, phase 1: a hangar whose spawner launches healer drones (they mend the boss's weakest module) behind a
    // shield that stops the player's bullets, and a shield generator; the boss's second attack (P1_S2) throws a web that
    // holds the player's ship.
    static MGBaseModule[] HangarAndShield(Transform t, List<GameObject> phaseOnly, out string attack)
    {
        // The spawner and the shield come and go with the hangar's phase.
        MGBaseModule hangar = Module("Hangar", t, new Vector3(-0.9f, -0.9f, 0), PartShare, new Vector2(0.8f, 0.8f));
        var spawnerObj = Obj("Spawner", hangar.transform);
        spawnerObj.transform.localPosition = new Vector3(0, -0.3f, 0);
        var spawner = spawnerObj.AddComponent<MGSpawner>();
        // The drone prefab that RegisterBoss registers under "BossDrone".
        spawner.prefabShip = Resources.Load<GameObject>("BossDrone");
        spawner.spawnDelay = 1f;
        spawner.gap = 2f;
        spawner.maxShipCount = 2;
        spawner.spawnEffect = Obj("SpawnEffect", spawnerObj.transform).AddComponent<ParticleSystem>();
        spawner.disableOnSpawn = Obj("Hatch", spawnerObj.transform);
        // Its door slides open and shut as each drone leaves.
        var door = Obj("Door", spawnerObj.transform).AddComponent<MGTweenPosition>();
        door.to = new Vector3(0, -0.3f, 0);
        door.isPingPong = true;
        door.duration = 0.25f;
        spawner.spawnTweens = new MGTweener[] { door };
        var shield = Obj("Shield", hangar.transform);
        shield.transform.localPosition = new Vector3(0, -0.8f, 0);
        var box = shield.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(1.2f, 0.3f);
        shield.AddComponent<MGObstructor>();
        phaseOnly.Add(spawnerObj);
        phaseOnly.Add(shield);
        MGBaseModule generator = Module("ShieldGenerator", t, new Vector3(0.9f, -0.9f, 0), PartShare, new Vector2(0.8f, 0.8f));
        var fire = Obj("Fire", generator.transform, false).AddComponent<MGAnimFire>();
        fire.shots = new UbhBaseShot[] { LockOn("Gun", fire.transform, 2, 5f) };
        ModuleHold(generator, "P1_S1", "Fire", 1.5f);

        var web = Obj("Web", t, false);
        web.transform.localPosition = new Vector3(0, -5.5f, 0);
        web.AddComponent<CircleCollider2D>().isTrigger = true;
        var spider = web.AddComponent<MGSpiderWeb>();
        spider.puller = web.AddComponent<MGPullPlayer>();
        spider.breakDistance = 3f;
        spider.pullForce = 2f;
        spider.objLink = Obj("Link", web.transform, false);
        var line = Obj("Line", spider.objLink.transform).AddComponent<LineRenderer>();
        spider.objLink.AddComponent<MGSpiderWebLink>().lrs = new[] { line };
        attack = "Web";
        return new[] { hangar, generator };
    }

    // Design 2, phase 1: two mini-bosses that watch the player and, when it is in their sights, use their skills (their own
    // animators fire their guns); the boss's second attack is a recoiling cannon.
    static MGBaseModule[] MiniBosses(Transform boss, out string attack)
    {
        var minis = new MGBaseModule[2];
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? -1 : 1;
            minis[i] = Module(i == 0 ? "MiniLeft" : "MiniRight", boss, new Vector3(side * 0.9f, -0.9f, 0), PartShare, new Vector2(0.8f, 0.8f));
            var head = Obj("Head", minis[i].transform);
            head.transform.localRotation = Quaternion.Euler(0, 0, 180);
            var mini = head.AddComponent<MGMiniBoss>();
            mini.skills = 2;
            mini.actionGap = 3f;
            mini.viewAngle = 60f;
            var spray = Obj("Spray", head.transform).AddComponent<UbhShotCtrl>();
            spray._ShotList = new List<UbhShotCtrl.ShotInfo> { new UbhShotCtrl.ShotInfo { _ShotObj = Linear("Line", spray.transform, 2, 5f, 180f), _AfterDelay = 0.4f } };
            mini.shots = new UbhBaseShot[] { LockOn("Snipe", head.transform, 1, 7f) };
            mini.ctrls = new[] { spray };
            // The mini's own animator, apart from the module's. It idles in P0_S0, and each skill
            // returns to it; these state names belong to this animator, not the boss's.
            var controller = new RuntimeAnimatorController { name = "MiniBoss" };
            var idle = Clip("P0_S0", WrapMode.Loop);
            // An empty path keys the head object itself.
            Hold(idle, "", 1f);
            controller.AddState(idle);
            var snipe = Clip("P0_S1");
            // The string arguments name the shot objects made above, "Snipe" and "Spray".
            Event(snipe, 0.3f, "OnFire", "Snipe");
            Hold(snipe, "", 1f);
            controller.AddState(snipe, "P0_S0");
            var sprayState = Clip("P0_S2");
            Event(sprayState, 0.2f, "OnFire", "Spray");
            Event(sprayState, 1.6f, "OnStopFire", "Spray");
            controller.AddState(sprayState, "P0_S0");
            mini.anim = head.AddComponent<Animator>();
            mini.anim.runtimeAnimatorController = controller;
        }
        var cannon = Obj("Cannon", boss, false);
        // Looks up the "Body" child that Boss made before calling here. Transform.Find returns
        // null if Body is made after this call.
        cannon.AddComponent<MGRecoilController>().recoilContainer = boss.Find("Body");
        var fire = cannon.AddComponent<MGAnimFire>();
        fire.delay = 0.5f;
        fire.shots = new UbhBaseShot[] { LockOn("Shell", cannon.transform, 5, 6f) };
        attack = "Cannon";
        return minis;
    }

    // The body idles, at each rest playing two of its three idle variants at random, then its idle again.
    static void BodyIdle(GameObject body)
    {
        var idle = body.AddComponent<MGRandomAnim>();
        // Two random variants per rest, drawn from Idle0–Idle2 made below, then back to "Rest".
        idle.loops = 2;
        idle.variants = 3;
        idle.prefix = "Idle";
        idle.finishState = "Rest";
        var controller = new RuntimeAnimatorController { name = "Body" };
        var rest = Clip("Rest", WrapMode.Loop);
        // At the end of each 1.5 s rest the body starts its idle variants.
        Event(rest, Rest, "StartPlaying");
        controller.AddState(rest);
        for (int i = 0; i < 3; i++)
        {
            var variant = Clip("Idle" + i);
            Event(variant, 0.6f, "PlayNext");
            controller.AddState(variant);
        }
        idle.anim = body.AddComponent<Animator>();
        idle.anim.runtimeAnimatorController = controller;
    }

    // Phase 1's third attack (P1_S3): a fighter flies across the screen again and again, its wake stretching out behind
    // it and its trail hitting the ship it crosses.
    static void FlyBy(Transform boss)
    {
        var root = Obj("FlyBy", boss, false);
        root.transform.localPosition = new Vector3(0, -3f, 0);
        var fly = root.AddComponent<MGRandomFlyBy>();
        fly.runOnEnabled = true;
        fly.pairs = new[]
        {
            new MGVectorPair { from = new Vector3(-5, -1, 0), to = new Vector3(5, -2, 0) },
            new MGVectorPair { from = new Vector3(5, -2.5f, 0), to = new Vector3(-5, -1.5f, 0) },
            new MGVectorPair { from = new Vector3(-5, -3, 0), to = new Vector3(5, 0, 0) }
        };
        var ship = Obj("Fighter", root.transform);
        ship.AddComponent<SpriteRenderer>();
        fly.twn = ship.AddComponent<MGTweenPosition>();
        var wake = Obj("Wake", ship.transform);
        wake.tag = "Ebull";
        var box = wake.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.3f, 0.5f);
        fly.cols = new[] { wake.transform };
        var trail = ship.AddComponent<MGTrailCollider>();
        trail.tr = ship.AddComponent<TrailRenderer>();
        trail.tr.time = 0.5f;
        trail.width = 0.3f;
        // A layer mask: 1 << 0 selects layer 0 only.
        trail.layer = 1 << 0;
        trail.psHit = Obj("Hit", ship.transform).AddComponent<ParticleSystem>();
    }

    // Phase 2's third attack (P2_S3): a row of four beams, the outer two charging and firing first, then the inner two.
    static void LaserMatrix(Transform boss)
    {
        var matrix = Obj("LaserMatrix", boss, false).AddComponent<MGLaserMatrix>();
        matrix.transform.localPosition = new Vector3(0, -1f, 0);
        var beams = new MGLaserMatrixBeam[4];
        for (int i = 0; i < 4; i++)
        {
            beams[i] = Obj("Beam" + i, matrix.transform).AddComponent<MGLaserMatrixBeam>();
            // Beams sit at x = -1.5, -0.5, 0.5 and 1.5, one unit apart.
            beams[i].transform.localPosition = new Vector3(-1.5f + i, 0, 0);
            beams[i].muzzle = Obj("Muzzle", beams[i].transform, false);
            beams[i].laser = Obj("Laser", beams[i].transform, false);
            beams[i].ray = Obj("Ray", beams[i].transform, false);
            beams[i].ray.tag = "Ebull";
            var box = beams[i].ray.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.3f, 10f);
            // The offset moves the 10-unit box down by half its height, so it runs from the beam
            // to 10 units below it.
            box.offset = new Vector2(0, -5f);
        }
        matrix.sequences = new List<MGLaserMatrixSeq>
        {
            new MGLaserMatrixSeq { beams = new[] { beams[0], beams[3] }, delayAfter = 0.8f },
            new MGLaserMatrixSeq { beams = new[] { beams[1], beams[2] } }
        };
    }

    // Phase 2's fourth attack (P2_S4): a turning wheel of four arms that charge, point and fire their lasers (the boss's
    // animator calls the wheel on the boss); the charge at its hub stays upright.
    static void LaserWheel(GameObject boss)
    {
        var wheel = Obj("LaserWheel", boss.transform, false);
        wheel.transform.localPosition = new Vector3(0, -2.5f, 0);
        // At 45 degrees a second, the wheel turns about 202 degrees in the 4.5 s that P2_S4 keeps
        // it on.
        wheel.AddComponent<MGSpin>().speed = 45f;
        var control = boss.AddComponent<MGLaserWheel>();
        control.root = wheel.transform;
        control.charge = Obj("Charge", wheel.transform);
        control.charge.AddComponent<MGKeepRotation>();
        for (int i = 0; i < 4; i++)
        {
            var arm = Obj("Arm" + i, wheel.transform);
            // Arms at 0, 90, 180 and 270 degrees.
            arm.transform.localRotation = Quaternion.Euler(0, 0, 90 * i);
            var laser = Obj("Laser", arm.transform);
            laser.tag = "Ebull";
            var box = laser.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.3f, 4f);
            // The 4-unit box centred 2.2 below the arm spans 0.2 to 4.2 units out along it.
            box.offset = new Vector2(0, -2.2f);
            Obj("LaserPainter", arm.transform);
        }
    }

    // A part of the boss: a hit box, a health bar, and its own animator.
    static MGBaseModule Module(string name, Transform parent, Vector3 position, float share, Vector2 size, bool active = true)
    {
        var go = Obj(name, parent, active);
        go.transform.localPosition = position;
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = size;
        Obj("Sprite", go.transform).AddComponent<SpriteRenderer>();
        var module = go.AddComponent<MGBaseModule>();
        module.boss = true;
        module.timeDelayAnim = -1;
        module.parentHealthShare = share;
        module.hitBox = box;
        module.objShield = Obj("Shield", go.transform, false);
        module.white = Color.white;
        module.red = Color.red;
        module.healthBar = Bar("HealthBar", go.transform);
        // Its animator follows the boss's states (MGAnimEvent): all of them, each doing nothing unless a design says.
        module.directAnim = go.AddComponent<Animator>();
        var controller = new RuntimeAnimatorController { name = name };
        foreach (string state in BossStateNames) controller.AddState(Clip(state));
        module.directAnim.runtimeAnimatorController = controller;
        return module;
    }

    // In the boss's state, the module's animator switches its child at path on for that long.
    static void ModuleHold(MGBaseModule module, string state, string path, float length) =>
        Hold(ModuleClip(module, state), path, length);

    // In the boss's state, the module's animator sends that event to the module's scripts at that time.
    static void ModuleEvent(MGBaseModule module, string state, float at, string function, string arg = "") =>
        Event(ModuleClip(module, state), at, function, arg);

    /// <summary>
    /// Null for a state not in BossStateNames, since Module makes only those clips. ModuleHold and
    /// ModuleEvent then fail on the null clip.
    /// </summary>
    static AnimationClip ModuleClip(MGBaseModule module, string state) =>
        System.Array.Find(module.directAnim.runtimeAnimatorController.animationClips, c => c.name == state);

    /// <summary>
    /// Every state the boss's animator gets: the three rests, the nine attacks of Boss's table and
    /// one "_Out" per attack. The modules' clips come only from this list, so a new attack needs
    /// its names here as well as in the table.
    /// </summary>
    static readonly string[] BossStateNames =
    {
        "P0_S0", "P0_S1", "P0_S2", "P1_S0", "P1_S1", "P1_S2", "P1_S3", "P2_S0", "P2_S1", "P2_S2", "P2_S3", "P2_S4",
        "P0_S1_Out", "P0_S2_Out", "P1_S1_Out", "P1_S2_Out", "P1_S3_Out", "P2_S1_Out", "P2_S2_Out", "P2_S3_Out", "P2_S4_Out"
    };

    // The boss's animator: each phase rests in P{p}_S0 and picks its next attack at the end of the rest; an attack state
    // switches its object on for its length, then the boss rests again ("_Out": the attack ended early, its module dead).
    static Animator BossAnimator(GameObject boss, Dictionary<string, (string path, float length)> attacks)
    {
        var controller = new RuntimeAnimatorController { name = "Boss" };
        for (int p = 0; p < 3; p++)
        {
            // Rests loop, holding Body on and calling SwitchShotType once per 1.5 s pass.
            AnimationClip rest = Clip("P" + p + "_S0", WrapMode.Loop);
            Hold(rest, "Body", Rest);
            Event(rest, Rest, "SwitchShotType");
            controller.AddState(rest);
        }
        foreach (var attack in attacks)
        {
            // The phase's rest is named from the key's first three characters: "P1_S2" gives "P1_"
            // + "S0" = "P1_S0". Every key must therefore start "P{digit}_".
            string idle = attack.Key.Substring(0, 3) + "S0";
            AnimationClip clip = Clip(attack.Key);
            Hold(clip, attack.Value.path, attack.Value.length);
            // Each attack ends back in its own phase's rest.
            controller.AddState(clip, idle);
            AnimationClip end = Clip(attack.Key + "_Out");
            // The early end keeps only Body on, for 0.3 s.
            Hold(end, "Body", 0.3f);
            controller.AddState(end, idle);
        }
        var anim = boss.AddComponent<Animator>();
        anim.runtimeAnimatorController = controller;
        return anim;
    }

    // A health bar: its fill and its percentage.
    static MGProgressBar Bar(string name, Transform parent, bool active = true)
    {
        var bar = Obj(name, parent, active).AddComponent<MGProgressBar>();
        bar.imgFill = Obj("Fill", bar.transform).AddComponent<Image>();
        bar.txtPercentage = Obj("Percentage", bar.transform).AddComponent<Text>();
        return bar;
    }

    static AnimationClip Clip(string name, WrapMode wrap = WrapMode.Default) => new AnimationClip { name = name, wrapMode = wrap };

    // Keys the object at path on from 'from' to 'length' (off before), as an m_IsActive curve.
    static void Hold(AnimationClip clip, string path, float length, float from = 0f)
    {
        // A curve value of 1 keeps the object on. With from 0.5 and length 2 the keys are (0,0),
        // (0.5,1), (2,1), so the object is off until 0.5. With from 0 it is on from the start.
        var keys = from > 0f ? new[] { new Keyframe(0, 0), new Keyframe(from, 1), new Keyframe(length, 1) } : new[] { new Keyframe(0, 1), new Keyframe(length, 1) };
        clip.SetCurve(path, typeof(GameObject), "m_IsActive", new AnimationCurve(keys));
    }

    static void Event(AnimationClip clip, float time, string function, string arg = "") =>
        clip.AddEvent(new AnimationEvent { time = time, functionName = function, stringParameter = arg });

    // A gun firing 'bullets' enemy bullets one after another at an angle (180 is down).
    static UbhLinearShot Linear(string name, Transform parent, int bullets, float speed, float angle)
    {
        var shot = Obj(name, parent).AddComponent<UbhLinearShot>();
        shot._BulletPrefab = Resources.Load<GameObject>("BullEnemy");
        shot._BulletNum = bullets;
        shot._BulletSpeed = speed;
        shot._Angle = angle;
        // There are 0.15 s between bullets, so a 3-bullet burst takes 0.3 s from first to last.
        shot._BetweenDelay = 0.15f;
        return shot;
    }

    // A gun aimed at the player when it fires.
    static UbhLinearLockOnShot LockOn(string name, Transform parent, int bullets, float speed)
    {
        var shot = Obj(name, parent).AddComponent<UbhLinearLockOnShot>();
        shot._BulletPrefab = Resources.Load<GameObject>("BullEnemy");
        shot._BulletNum = bullets;
        shot._BulletSpeed = speed;
        shot._BetweenDelay = 0.15f;
        return shot;
    }

    // The hangar's drone: a small ship that mends the boss, aiming its healing beam at the module it mends.
    static GameObject BossDronePrefab()
    {
        var go = Obj("BossDrone", null);
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.5f, 0.5f);
        Obj("Sprite", go.transform).AddComponent<SpriteRenderer>();
        var healer = go.AddComponent<MGHealer>();
        healer.hp = 200;
        healer.enemyOld = true;
        healer.timeDelayAnim = -1;
        healer.white = Color.white;
        healer.healingRate = 0.05f;
        healer.healthBar = Bar("HealthBar", go.transform);
        healer.healingToolContainer = Obj("Beam", go.transform).transform;
        healer.healingTool = healer.healingToolContainer.gameObject.AddComponent<ParticleSystem>();
        return go;
    }
}
