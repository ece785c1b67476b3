// The gameplay scene's buttons tapped in the world (ButtonController): the boosters to use or buy with the buy dialog,
// the pause button and the pause panel with resume, sound, music and the control settings. The kept loaders: the cloud save
// (SavedGameManager) and the asset bundle loader (MGLoadBundle) with its panels. The bundles' prefabs: the boss
// previews of the bosses past the built-in ones and their boss levels, and the levels past the built-in ones.
using UnityEngine;

public static partial class Scenes
{
    // The level prefabs built in (from the level design data); the later ones come in the bundles.
    const int BuiltInLevels = 10;

    internal static void RegisterButtons()
    {
        for (int n = 0; n < MGLoadBundle.bundleStartBoss.Length; n++)
        {
            int pack = n;
            EngineHost.RegisterPrefab("pack" + pack + "/BundledBossPreview" + pack, () => BossPreviews(pack));
        }
        // GameManager asks levels up to 80 of "levelboss1plus", the later ones of "levelboss84plus".
        for (int n = BuiltInLevels + 1; n <= SyncDataUtil.MAX_LEVEL; n++)
        {
            int level = n;
            EngineHost.RegisterPrefab(LevelBundle(level) + "/Level" + level, () => LevelPrefab(level, 10));
        }
        for (int boss = BuiltInBosses + 1; boss <= SyncDataUtil.TOTAL_BOSS; boss++)
            for (int difficulty = 1; difficulty <= 3; difficulty++)
            {
                int b = boss, d = difficulty;
                EngineHost.RegisterPrefab(LevelBundle(4 * b) + "/LevelBoss" + 4 * b + "-" + d, () => LevelBossPrefab(b, d));
            }
    }

    // Kept across scenes, made with the other managers on the first load.
    static void KeptLoaders()
    {
        new GameObject("SavedGameManager").AddComponent<SavedGameManager>();

        var loader = new GameObject("MGLoadBundle").AddComponent<MGLoadBundle>();
        EngineHost.LeaveNone(loader, nameof(MGLoadBundle.loadedAsset));
        Transform t = loader.transform;
        loader.objNoConnection = Ui("BundleNoConnection", t, false);
        loader.objConnected = Ui("BundleConnected", t, false);
        loader.objTimedOut = Ui("BundleTimedOut", t, false);
        loader.popUpQuestion = Ui("BundleQuestion", t, false);
        loader.txtQuestion = Label("TextQuestion", loader.popUpQuestion.transform);
        loader.txtDownload = Label("TextDownload", loader.popUpQuestion.transform);
        loader.popUpProg = Ui("BundleProgress", t, false);
        loader.txtFileName = Label("TextFileName", loader.popUpProg.transform);
        loader.progBar = Ui("ProgressBar", loader.popUpProg.transform).AddComponent<MGProgressBar>();
        loader.progBar.imgFill = Ui("Fill", loader.progBar.transform).AddComponent<UnityEngine.UI.Image>();
        loader.progBar.txtPercentage = Label("TextPercentage", loader.progBar.transform);
    }

    // What the gameplay scene (every mode of it) holds of the world's buttons, in view at its left, under the game UI that
    // hides when a run ends (UIGameplay.BotContent); Gameplay() calls it once the boosters and that UI are made.
    static void InGameButtons(Transform gameUi)
    {
        var root = Obj("InGameButtons", gameUi);
        root.transform.position = new Vector3(-2.4f, -3, 0);
        SoundFollow click = ClickSound();

        // The boosters: each shows whether it is on and how many are left; with none left, it offers to buy one.
        (string name, ButtonController.Method method)[] boosters =
        {
            ("BtnActivePower", ButtonController.Method.ActivePower), ("BtnActiveSuper", ButtonController.Method.ActiveSuper),
            ("BtnActiveLife", ButtonController.Method.ActiveLife), ("BtnActiveBoom", ButtonController.Method.ActiveBoom),
            ("BtnActiveShield", ButtonController.Method.ActiveShied)
        };
        for (int i = 0; i < boosters.Length; i++)
            BoosterButton(boosters[i].name, root.transform, new Vector3(0, 1.2f * i, 0), boosters[i].method, click);
        BuyDialog(click);

        // The pause button and its panel: resume, and the sound and music switches, each with its "off" mark.
        var panel = Obj("PausePanel", root.transform, false);
        WorldButton("BtnPauseGame", root.transform, new Vector3(2, 0, 0), ButtonController.Method.Pause, click).gob = panel;
        WorldButton("BtnResumeGame", panel.transform, new Vector3(0, 0, 0), ButtonController.Method.Resume, click).gob = panel;
        ButtonController sound = WorldButton("BtnSound", panel.transform, new Vector3(0, 1.2f, 0), ButtonController.Method.Sound, click);
        sound.gob = Obj("SoundOff", sound.transform, false);
        ButtonController music = WorldButton("BtnMusic", panel.transform, new Vector3(0, 2.4f, 0), ButtonController.Method.Music, click);
        music.gob = Obj("MusicOff", music.transform, false);
        // The control settings, each with its label: drag or touch, and the ship at the finger or above it (bottom).
        for (int i = 0; i < 2; i++)
        {
            ButtonController setting = WorldButton(i == 0 ? "BtnControl" : "BtnPositionDrag", panel.transform, new Vector3(0, 3.6f + 1.2f * i, 0),
                i == 0 ? ButtonController.Method.Control : ButtonController.Method.PositionDrag, click);
            setting.gob = Obj("TextValue", setting.transform);
            var label = setting.gob.AddComponent<UpdateTextValue>();
            label.isPosition = i == 1;
            label.txtValue = setting.gob.AddComponent<TextMesh>();
        }
    }

    // The click sound the world buttons play.
    static SoundFollow ClickSound()
    {
        var click = Obj("SoundClick", null).AddComponent<SoundFollow>();
        click.clip = Resources.Load<AudioClip>("Sounds/" + GAMESTATE.SOUND_CLICK);
        return click;
    }

    // A booster's button, with its on/off image and the count carried.
    static void BoosterButton(string name, Transform parent, Vector3 position, ButtonController.Method method, SoundFollow click)
    {
        ButtonController booster = WorldButton(name, parent, position, method, click);
        booster.gameObject.AddComponent<ImageChange>().listSprite = Sprites(2).ToArray();
        booster.gob2 = Obj("Count", booster.transform);
        booster.gob2.AddComponent<TextMesh>();
    }

    // The booster's buy dialog, out of view until it shows: the booster's image, its price, and yes and no.
    static void BuyDialog(SoundFollow click)
    {
        var buy = Obj("DialogBuyItem", null).AddComponent<DialogBuyItem>();
        buy.transform.position = new Vector3(0, -10, 0);
        buy.images = Obj("Image", buy.transform).AddComponent<ImageChange>();
        buy.images.gameObject.AddComponent<SpriteRenderer>();
        buy.images.listSprite = Sprites(16).ToArray();
        buy.goldText = Obj("TextGold", buy.transform).AddComponent<TextMesh>();
        WorldButton("BtnBuyYes", buy.transform, new Vector3(-1, -1, 0), ButtonController.Method.YesPopup, click).gob = buy.gameObject;
        WorldButton("BtnBuyNo", buy.transform, new Vector3(1, -1, 0), ButtonController.Method.NoPopup, click).gob = buy.gameObject;
    }

    static ButtonController WorldButton(string name, Transform parent, Vector3 position, ButtonController.Method method, SoundFollow click)
    {
        var go = Obj(name, parent);
        go.transform.localPosition = position;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>();
        var button = go.AddComponent<ButtonController>();
        button.methodName = method;
        button.sound = click;
        return button;
    }

    // The way back home of a screen entered from Home, where the level choice holds its BtnHome.
    static void HomeButton() => WorldButton("BtnHome", null, new Vector3(-2, 4, 0), ButtonController.Method.Home, ClickSound());

    static string LevelBundle(int level) => level <= 80 ? "levelboss1plus" : "levelboss84plus";

    // A bundle's boss previews for the boss-type menu: one for each boss from the bundle's first to the next bundle's
    // (or the last boss), with the campaign level it guards.
    static GameObject BossPreviews(int pack)
    {
        var root = Obj("BundledBossPreview" + pack, null);
        int end = pack + 1 < MGLoadBundle.bundleStartBoss.Length ? MGLoadBundle.bundleStartBoss[pack + 1] : SyncDataUtil.TOTAL_BOSS;
        for (int i = MGLoadBundle.bundleStartBoss[pack]; i < end; i++)
        {
            var view = Obj("Boss" + (i + 1), root.transform);
            view.AddComponent<SpriteRenderer>();
            view.AddComponent<CheckBoss>().lvBoss = 4 * (i + 1);
        }
        return root;
    }
}
