/*
 * Each test starts the gameplay scene with booster, quest or drone-mission state set on
 * ItemManager or in DecodeData, runs the engine for set spans and checks counters, gold, labels
 * and which objects show. WinLevel and PlayDroneMission are shared helpers: the first clears waves
 * until the game reaches Win, the second sets the drone flags before Play. Those flags are static
 * and outlive a test, so Dispose resets them before the inherited cleanup runs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Re-implementing IDisposable routes disposal through the explicit Dispose below, which resets
/// ItemManager's statics first.
/// </summary>
public class BoosterTests : SceneTest, IDisposable
{
    // Starts a drone mission as its popup does: the mission and its mode, then the gameplay scene.
    static void PlayDroneMission(int mission, int mode)
    {
        ItemManager.isSpecialMode = ItemManager.isSpecialDrone = true;
        ItemManager.levelDroneSpecial = mission;
        ItemManager.droneSpecialMode = mode;
        Play();
    }

    // Clears each wave as it comes (as a player's shots would), away from the falling traps, until the level is won.
    internal static void WinLevel()
    {
        Player.Instance.transform.position = new Vector3(3.6f, -4, 0);
        // At most 200 rounds of 0.5 s, so a level that never reaches WaitWin fails after 100 s of
        // play instead of hanging; each round hits every living enemy for 100000.
        for (int i = 0; i < 200 && GameManager.state != GameManager.State.WaitWin; i++)
        {
            EngineHost.Run(0.5f);
            foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType<Enemy>()) enemy.TakeDame(100000);
        }
        // WaitWin is not yet Win: 4.5 s more lets the game pass from one to the other before the
        // check.
        EngineHost.Run(4.5f);
        Assert.Equal(GameManager.State.Win, GameManager.state);
    }

    /// <summary>
    /// Gold as the game stores it, read through DecodeData, 0 when absent.
    /// </summary>
    static int Gold => DecodeData.Get(GAMESTATE.GOLD, 0);

    [Fact]
    public void LiftingTheFingerSlowsTheGameAndShowsTheBoostersTheBombDamagesEveryShipAndRock()
    {
        // Both boosters are set before Play so the slowed level has their buttons to show.
        ItemManager.activeBoom = ItemManager.activeInvi = true;
        Play();
        EngineHost.Run(4.5f);
        // The finger takes the ship to the side, where its bullets meet no ship: only the bomb kills.
        Line("touch 3 -4");
        Enemy[] ships = UnityEngine.Object.FindObjectsOfType<Enemy>();
        Assert.NotEmpty(ships);
        // Baseline: the later check expects exactly one more kill per ship found now, so no other
        // ship may die.
        int kills = AchivermentManager.coutChickenKill;
        Stone rock = PoolUtils.Spawn<Stone>("Rock", new Vector3(-2, 3, 0), Quaternion.identity);

        // The finger leaves the ship: the game slows, the bomb and the shield carried show.
        Line("release");
        Assert.Equal(ItemManager.rate_Slow_Motion, Time.timeScale);
        Assert.True(ItemInGamePlay.Instance.objBoom.activeSelf && ItemInGamePlay.Instance.objInvisiable.activeSelf);
        // Camera position before the blast; the largest distance from it over the next 30 frames
        // must pass 0.01 for the shake to count.
        Vector3 camera = Camera.main.transform.position;
        Commands.Run("click BtnItemBoom");
        Assert.False(ItemManager.activeBoom);
        Assert.False(ItemInGamePlay.Instance.objBoom.activeSelf);
        float shake = 0;
        for (int i = 0; i < 30; i++)
        {
            EngineHost.Frame();
            shake = Mathf.Max(shake, Vector3.Distance(camera, Camera.main.transform.position));
        }
        Assert.True(shake > 0.01f);

        // In a game second (ten, slowed) every ship and the rock have taken the blast; after two the boosters come back,
        // but without a bomb left its button stays away and a click finds nothing.
        EngineHost.Run(21f);
        Assert.Equal(kills + ships.Length, AchivermentManager.coutChickenKill);
        Assert.False(rock.gameObject.activeSelf);
        Assert.False(ItemManager.isInvi);
        // A click with no bomb left must not raise the booster-use count.
        int used = AchivermentManager.coutBoosterUse;
        Commands.Run("click BtnItemBoom");
        Assert.Equal(used, AchivermentManager.coutBoosterUse);
        Assert.False(ItemInGamePlay.Instance.objBoom.activeSelf);
        Assert.True(ItemInGamePlay.Instance.objInvisiable.activeSelf);

        // The finger back on the ship: full speed, and the shield's button away.
        Line("touch 3 -4");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ItemInGamePlay.Instance.objInvisiable.activeSelf);
    }

    [Fact]
    public void TheShieldKeepsTheShipUntouchableForTenSecondsPlusTheCardBonus()
    {
        DecodeData.Set(GAMESTATE.CARD_SHEILD_TIME, 1);
        ItemManager.activeInvi = true;
        Play();
        EngineHost.Run(3f);
        Commands.Run("ItemInGamePlay.InviClick");
        Assert.False(ItemManager.activeInvi);
        Assert.True(ItemInGamePlay.Instance.objShied.activeSelf);
        EngineHost.Frame();
        Assert.Equal("12", ItemInGamePlay.Instance.objShied.GetComponent<DownTimeShield>().txtTime.text);

        // An enemy bullet one unit above the ship at speed 5 gets 0.5 s to reach it; the ship
        // still active shows the shield held.
        PoolUtils.Spawn<EBull>("BullEnemy", Player.Instance.transform.position + Vector3.up, Quaternion.identity).speed = 5f;
        EngineHost.Run(0.5f);
        Assert.True(Player.Instance.gameObject.activeSelf);
        // After 0.5 + 11 s the countdown reads 1 and the shield is on; 0.6 s later, 12.1 s in, it
        // is gone, so the shield ends between 11.5 and 12.1 s.
        EngineHost.Run(11f);
        Assert.True(ItemManager.isInvi);
        Assert.Equal("1", ItemInGamePlay.Instance.objShied.GetComponent<DownTimeShield>().txtTime.text);
        EngineHost.Run(0.6f);
        Assert.False(ItemManager.isInvi);
        Assert.False(ItemInGamePlay.Instance.objShied.activeSelf);

        // A bomb set off under a new shield leaves the ship untouchable while the shield lasts.
        Commands.Run("ItemInGamePlay.InviClick");
        Commands.Run("ItemInGamePlay.BoomClick");
        // Run advances real time and Time.Advance multiplies each step by timeScale, so dividing
        // by the slow-motion rate lets 2.5 game seconds pass while the bomb keeps the game slowed.
        EngineHost.Run(2.5f / ItemManager.rate_Slow_Motion);
        Assert.True(ItemManager.isInvi);
        // Leaving the level under the shield leaves the next level's ship open to shots.
        Commands.Run("scene Home");
        Assert.False(ItemManager.isInvi);
    }

    [Fact]
    public void TheBoosterShopSellsForGoldAndRefusesWhenGoldIsShort()
    {
        // 6500 gold buys power, health and the second spaceship exactly, leaving 0 for the bomb
        // and shield clicks that follow.
        DecodeData.Set(GAMESTATE.GOLD, 6500);
        Play();
        ItemController shop = UnityEngine.Object.FindObjectOfType<ItemController>();
        Commands.Run("click BtnBuyPower");
        Commands.Run("click BtnBuyHeath");
        Commands.Run("click BtnBuySpaceship2");
        Assert.Equal((0, 1, 1, 1), (Gold, ItemManager.numPower, ItemManager.numLife, PlayerPrefs.GetInt("NumSpaceship2", 0)));
        // PlayerPrefs reads come from its in-memory table, so these checks see the purchases
        // whether or not Save has written the file yet.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("NumPower", 0), PlayerPrefs.GetInt("NumLife", 0)));
        Assert.Equal(("X1", "X1", "X1"), (shop.power.text, shop.heath.text, shop.spaceShip2.text));

        Commands.Run("click BtnBuyBoom");
        Commands.Run("click BtnBuyShied");
        Assert.Equal((0, 0, 0), (Gold, ItemManager.numBoom, ItemManager.numShield));
        Assert.Equal(("X0", "X0"), (shop.boom.text, shop.shied.text));
    }

    [Fact]
    public void ALuckyShipKilledDropsABonusThatFliesToTheShipAndGivesItsRewardWithTheShipsTalk()
    {
        Play();
        EngineHost.Run(2.5f);
        int gold = Gold;
        // Single demands exactly one lucky enemy 2.5 s in; its drop is then forced to type 0, the
        // gold reward, shown with listSprItem[0].
        UnityEngine.Object.FindObjectsOfType<Enemy>().Single(e => e.isLucky).TakeDame(100000);
        ItemLuckyController lucky = UnityEngine.Object.FindObjectOfType<ItemLuckyController>();
        lucky.typeLucky = 0;
        // The ship goes under it as it falls.
        for (int i = 0; i < 50 && lucky.gameObject.activeSelf; i++)
        {
            Player.Instance.transform.position = new Vector3(lucky.transform.position.x, -4, 0);
            EngineHost.Run(0.1f);
        }
        Assert.False(lucky.gameObject.activeSelf);
        int won = Gold - gold;
        Assert.InRange(won, 500, 2000);
        Assert.True(UIShipTalk.instance.objTalk.activeSelf);
        Assert.Equal("+" + won, UIShipTalk.instance.txtValue.text);
        Assert.Same(UIShipTalk.instance.listSprItem[0], UIShipTalk.instance.imgItem.sprite);

        // A second bonus spawned on the ship with type 1 raises the weapon to levelBull 1,
        // labelled Power 2; 2.5 s later the talk is hidden.
        lucky = PoolUtils.Spawn<ItemLuckyController>("BonusLucky", Player.Instance.transform.position, Quaternion.identity);
        lucky.typeLucky = 1;
        EngineHost.Run(1f);
        Assert.Equal(1, PlayerController.Instance.levelBull);
        Assert.Equal("Power 2", SingletonGame<PowerController>.Instance.mesh.text);
        Assert.Same(UIShipTalk.instance.listSprItem[1], UIShipTalk.instance.imgItem.sprite);
        EngineHost.Run(2.5f);
        Assert.False(UIShipTalk.instance.objTalk.activeSelf);
    }

    [Fact]
    public void AQuestItemFliesToTheShipAndCountsTowardTheWeeklyQuest()
    {
        DecodeData.Set(GAMESTATE.LEVEL, 4);
        ItemManager.isQuestAvaiable = true;
        Play(4);
        EngineHost.Run(0.5f);
        UIQuestProgress progress = UIGameplay.instance.uiQuest;
        Assert.True(progress.gameObject.activeSelf);
        // GetCurrentWeekyQuest counts from 1, so one is taken off to index the quest list for its
        // target.
        int target = WeekyQuestManager.instance.listWeekyQuest[ItemManager.Instance.GetCurrentWeekyQuest() - 1].target;
        Assert.Equal("0/" + target, progress.txtProgress.text);
        int collected = AchivermentManager.collectQuestItem;

        // Spawned on the ship, the quest item is picked up within a second, moving progress to
        // 1/target.
        ItemQuestController quest = PoolUtils.Spawn<ItemQuestController>("BonusQuest", Player.Instance.transform.position, Quaternion.identity);
        EngineHost.Run(1f);
        Assert.False(quest.gameObject.activeSelf);
        Assert.Equal((1, collected + 1), (ItemManager.Instance.GetItemWeekyQuest(), AchivermentManager.collectQuestItem));
        Assert.Equal("1/" + target, progress.txtProgress.text);
    }

    [Fact]
    public void ADroneMissionPaysItsRewardOnTheFirstWinThenTheRepeatGold()
    {
        PlayDroneMission(2, 0);
        int gold = Gold, tickets = ItemManager.Instance.GetTicketMiniship();
        WinLevel();
        EngineHost.Run(0.1f);
        UIEndDroneSpecial result = UIGameplay.instance.dialogSpecialDroneResult.GetComponent<UIEndDroneSpecial>();
        Assert.True(result.gameObject.activeSelf);
        // First win of mission 2: 3000 gold, one ticket, and the mission marked passed with 1.
        Assert.Equal((3000, 1, 1), (Gold - gold, ItemManager.Instance.GetTicketMiniship() - tickets, ItemManager.Instance.GetPassDroneSpecial(2)));
        Assert.Equal("3,000", result.txtAward.text);
        Assert.Equal("x1", result.txtAwardTicket.text);

        // Played again in the same mode: the repeat gold only.
        PlayDroneMission(2, 0);
        WinLevel();
        EngineHost.Run(0.1f);
        // Totals since the first start: 3700 is 3000 plus 700 for the repeat, with no new ticket
        // and the pass mark still 1.
        Assert.Equal((3700, 1, 1), (Gold - gold, ItemManager.Instance.GetTicketMiniship() - tickets, ItemManager.Instance.GetPassDroneSpecial(2)));
        Assert.Equal("700", UIGameplay.instance.dialogSpecialDroneResult.GetComponent<UIEndDroneSpecial>().txtAward.text);
    }

    [Fact]
    public void AnEnemyShieldTurnsOnAndOffAndAKamikazeDivesAtTheShipAndBlowsUp()
    {
        PlayDroneMission(1, 0);
        EngineHost.Run(2.5f);
        // Exactly one shield enemy and one kamikaze exist 2.5 s into drone mission 1; the shield
        // is off then, on at 4.5 s and off again at 6.5 s.
        EnemySpecial[] specials = UnityEngine.Object.FindObjectsOfType<EnemySpecial>();
        EnemySpecial shield = specials.Single(s => s.isShield), kamikaze = specials.Single(s => s.isDestroyAtt);
        Assert.False(shield.objShield.activeSelf);

        EngineHost.Run(2f);
        Assert.True(shield.objShield.activeSelf);
        float hp = shield.enemy.health;
        // With the shield up, a 1000-damage laser hit leaves health unchanged.
        shield.enemy.TakeDamageByLazer(1000);
        Assert.Equal(hp, shield.enemy.health);
        Assert.InRange(kamikaze.transform.position.y, 2.4f, 2.6f);

        EngineHost.Run(2f);
        Assert.False(shield.objShield.activeSelf);
        Vector3 last = kamikaze.transform.position;
        // Up to 180 frames, recording the kamikaze's position before each step, so last holds
        // where it was on the frame it blew up; the blast must leave an EBull within one unit of
        // that point.
        for (int i = 0; i < 180 && kamikaze != null; i++)
        {
            last = kamikaze.transform.position;
            EngineHost.Frame();
        }
        Assert.True(kamikaze == null);
        Assert.InRange(last.y, -2.5f, 1.5f);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<EBull>(), b => Vector3.Distance(b.transform.position, last) < 1f);
    }

    // The mode, the boosters and the quest are the game's static state: each test leaves them as it found them.
    void IDisposable.Dispose()
    {
        // Mission, mode, boosters and quest flag go back to false or 0; the closing Dispose() is
        // the inherited one, running the scene test's own cleanup.
        ItemManager.isSpecialMode = ItemManager.isSpecialDrone = false;
        ItemManager.levelDroneSpecial = ItemManager.droneSpecialMode = 0;
        ItemManager.activeBoom = ItemManager.activeInvi = ItemManager.isInvi = false;
        ItemManager.isQuestAvaiable = false;
        Dispose();
    }
}
