// The gameplay scene's boosters and pickups: the bomb and shield buttons over the ship (ItemInGamePlay), the booster
// shop (ItemController), the weekly quest the quest items count toward, the drone mission's result dialog; and the
// drone missions' level prefabs ("DataDroneSpecial/Level1".."Level8"), whose first wave holds the special ships
// (EnemySpecial): one with a shield that turns on and off, and a kamikaze.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The drone missions, as the drone mission popup numbers them.
    const int DroneMissions = 8;
    // Each drone's ship skins (UIEndDroneSpecial shows the ship with its skin).
    const int ShipSkins = 3;

    internal static void RegisterBoosters()
    {
        for (int n = 1; n <= DroneMissions; n++)
        {
            int mission = n;
            EngineHost.RegisterPrefab("DataDroneSpecial/Level" + mission, () => DroneMissionPrefab(mission));
        }
    }

    // What the gameplay scene ("Loading") holds for the boosters and pickups; Loading() calls it once the player is
    // made, before the in-game UI (whose quest progress reads the weekly quest as it starts).
    static void Boosters(GameObject player)
    {
        // The bomb and shield buttons, shown over the ship while the game is slowed (the finger off the ship), and the
        // shield with its countdown.
        var items = Ui("ItemInGamePlay", player.transform).AddComponent<ItemInGamePlay>();
        items.objBoom = Button("BtnItemBoom", items.transform, items.BoomClick, false).gameObject;
        items.objInvisiable = Button("BtnItemShield", items.transform, items.InviClick, false).gameObject;
        items.objShied = Ui("ItemShield", items.transform, false);
        var countdown = items.objShied.AddComponent<DownTimeShield>();
        countdown.txtTime = Label("TextShieldTime", items.objShied.transform);

        // The booster shop: a price tag and a count for each booster and support ship, tapped in the world.
        var shop = new GameObject("ItemController");
        var controller = shop.AddComponent<ItemController>();
        string[] boosters = { "Power", "Super", "Heath", "Boom", "Shied", "Spaceship2", "Spaceship3", "Spaceship4", "Spaceship5", "Spaceship6", "Spaceship7" };
        string[] counts = { "power", "super", "heath", "boom", "shied", "spaceShip2", "spaceShip3", "spaceShip4", "spaceShip5", "spaceShip6", "spaceShip7" };
        for (int i = 0; i < boosters.Length; i++)
        {
            var button = Obj("BtnBuy" + boosters[i], shop.transform);
            button.transform.localPosition = new Vector3(-1.2f + 1.2f * (i % 3), 1.8f - 1.2f * (i / 3), 0);
            button.AddComponent<SpriteRenderer>();
            button.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
            typeof(ItemController).GetField("btn" + boosters[i]).SetValue(controller, button.AddComponent<EventClickButton>());
            typeof(ItemController).GetField(counts[i]).SetValue(controller, Obj("TextNum", button.transform).AddComponent<TextMesh>());
        }

        // The weekly quest (its targets) that the quest items count toward, as the level's quest progress shows it.
        new GameObject("WeekyQuestManager").AddComponent<WeekyQuestManager>();
    }

    // The drone mission's result (UIGameplay's dialog): the mission, the time, the drone and its ship, the reward and
    // its buttons; Loading() calls it once UIGameplay is made.
    static void DroneMissionResult(UIGameplay ui, TimeController time)
    {
        var result = ui.dialogSpecialDroneResult.AddComponent<UIEndDroneSpecial>();
        Transform t = result.transform;
        result.txtTitle = Label("TextTitle", t);
        result.txtMission = Label("TextMission", t);
        result.txtTime = Label("TextTime", t);
        result.txtAward = Label("TextAward", t);
        result.imgCoin = Ui("ImageCoin", t).AddComponent<Image>();
        result.awardTicket = Ui("AwardTicket", t);
        result.txtAwardTicket = Label("TextAwardTicket", result.awardTicket.transform);
        result.lightDead = Ui("LightDead", t, false);
        result.lightStar = Ui("LightStar", t, false);
        result.timeController = time;
        result.imgShip = Ui("ImageShip", t).AddComponent<Image>();
        result.imgDarkShip = Ui("ImageDarkShip", t).AddComponent<Image>();
        foreach (int ship in new[] { 1, 4, 5, 6, 7, 8, 9, 10 })
            typeof(UIEndDroneSpecial).GetField("sprShipSkin" + ship).SetValue(result, Sprites(ShipSkins));
        result.imgDrone = Ui("ImageDrone", t).AddComponent<Image>();
        result.imgDarkDrone = Ui("ImageDarkDrone", t).AddComponent<Image>();
        result.sprDrone = Sprites(DroneMissions);
        result.btnHome = Button("BtnDroneHome", t);
        result.btnNext = Button("BtnDroneNext", t);
        result.btnReplay = Button("BtnDroneReplay", t);
    }

    // A drone mission: three waves, made as the campaign level of the same number, and the special ships in the first.
    static GameObject DroneMissionPrefab(int mission)
    {
        GameObject root = LevelPrefab(mission, 3);
        root.name = "DroneMission" + mission;
        Transform wave = root.GetComponent<LevelManager>().waves[0].transform;

        Enemy shielded = SpecialShip("ShieldShip", wave, new Vector3(-1.5f, 1.5f, 0), mission);
        var shield = shielded.gameObject.AddComponent<EnemySpecial>();
        shield.enemy = shielded;
        shield.body = shielded.transform.GetChild(0).gameObject;
        shield.isShield = true;
        shield.timeDelayShield = 2f;
        shield.objShield = shielded.objShield;

        Enemy kamikaze = SpecialShip("KamikazeShip", wave, new Vector3(1.5f, 4f, 0), mission);
        var bomb = kamikaze.gameObject.AddComponent<EnemySpecial>();
        bomb.enemy = kamikaze;
        bomb.body = kamikaze.transform.GetChild(0).gameObject;
        bomb.animBomb = bomb.body.GetComponent<Animator>();
        bomb.isDestroyAtt = true;
        bomb.posYStart = 2.5f;
        bomb.timeDelayStartMove = 1f;
        bomb.timeStartMove = 2f;
        bomb.timeDelayDestroy = 1.5f;
        bomb.gunAttack = kamikaze.fireSpecial;
        return root;
    }

    // A ship placed in a wave (not from the pool): the enemy ship, kept where the wave puts it.
    static Enemy SpecialShip(string name, Transform wave, Vector3 position, int mission)
    {
        GameObject ship = EnemyPrefab();
        ship.name = name;
        ship.transform.SetParent(wave, false);
        ship.transform.localPosition = position;
        var enemy = ship.GetComponent<Enemy>();
        enemy.enemyOld = true;
        enemy.hp = 20 + 4 * mission;
        enemy.pointForDie = 20 * mission;
        enemy.timeDelayAnim = -1;
        return enemy;
    }
}
