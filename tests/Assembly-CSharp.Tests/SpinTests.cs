/*
 * Checks the lucky-spin wheel from Home's spin button. The free spin starts an hour-long
 * countdown, the gold spin costs 2500, or 5000 on the VIP wheel, and a watched video gives one
 * spin. Each test sets gold and combat power, opens the spin screen and checks isSpinning,
 * balances and counters after the wheel stops. The last test checks that rewarded video runs its
 * reward only on the call where the video is watched.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SpinTests : SceneTest
{
    static SpinController Spin => SpinController.Instance;

    /// <summary>
    /// Combat power is set after Home has loaded and before the spin screen opens, so the screen
    /// sees it when it builds. At 200000 the VIP wheel is shown.
    /// </summary>
    static void OpenSpin(int gold = 0, int combatPower = 0)
    {
        DecodeData.Set(GAMESTATE.GOLD, gold);
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.3f);
        ItemManager.combatPower = combatPower;
        Commands.Run("click BtnSpin");
        EngineHost.Run(0.1f);
    }

    /// <summary>
    /// 5.5 seconds is long enough for the wheel to stop and pay its slot.
    /// </summary>
    static void TurnWheel() => EngineHost.Run(5.5f);

    [Fact]
    public void FreeSpinTurnsTheWheelPaysTheSlotAndStartsTheCountdown()
    {
        OpenSpin();
        Commands.Run("click BtnFreeSpin");
        Assert.True(HomeController.Instance.isSpinning);
        TurnWheel();
        Assert.False(HomeController.Instance.isSpinning);
        Assert.True(UIRewardAll.instance.panel.activeSelf);
        Assert.NotEmpty(UIRewardAll.instance.itemIds);
        // The one-hour countdown, allowing up to 10 seconds to have passed while the wheel turned.
        Assert.InRange(ItemManager.Instance.secFreeSpin, 3590, 3600);
        Assert.Equal((0, 1), (Spin.numSpin, AchivermentManager.timesRollLuckySpin));

        Commands.Run("click BtnFreeSpin");
        // While the countdown runs, a second free spin does not start the wheel.
        Assert.False(HomeController.Instance.isSpinning);
        Assert.Equal(0, Spin.numSpin);
    }

    [Fact]
    public void GoldSpinTakes2500AndRefusesAShortBalance()
    {
        OpenSpin(gold: 2400);
        Commands.Run("click BtnGoldSpin");
        Assert.Equal((2400, false), (DecodeData.Get(GAMESTATE.GOLD), HomeController.Instance.isSpinning));
        Assert.Equal("Not enough gold", DialogConfirm.Instance.textContent.text);
        GoldInapp.Instance.UpdateGold(600, CollectGold.Spin);
        // Traced: 2400 is refused. Adding 600 makes 3000, and the 2500 spin leaves 500.
        Commands.Run("click BtnGoldSpin");
        Assert.True(HomeController.Instance.isSpinning);
        Assert.Equal(500, DecodeData.Get(GAMESTATE.GOLD));
    }

    [Fact]
    public void TheVipWheelCosts5000()
    {
        OpenSpin(gold: 6000, combatPower: 200000);
        Assert.True(Spin.bgSpinVip.activeSelf);
        Commands.Run("click BtnGoldSpin");
        // 6000 minus the VIP cost of 5000 leaves 1000.
        Assert.Equal(1000, DecodeData.Get(GAMESTATE.GOLD));
    }

    [Fact]
    public void AWatchedVideoGivesOneSpinPerCycle()
    {
        OpenSpin();
        Commands.Run("click BtnVideoAds");
        EngineHost.Run(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("ClaimVideoNew"));
        Assert.True(HomeController.Instance.isSpinning);
        TurnWheel();
        // The second video in the same cycle does not start the wheel.
        Commands.Run("click BtnVideoAds");
        EngineHost.Run(0.1f);
        Assert.False(HomeController.Instance.isSpinning);
    }

    /// <summary>
    /// C# iterators cannot take ref parameters, so the result is written into a one-element array
    /// that the test keeps.
    /// </summary>
    static IEnumerator Reward(bool[] given)
    {
        given[0] = true;
        yield break;
    }

    [Fact]
    public void RewardedVideoRunsTheRewardOnlyOnceTheVideoIsWatched()
    {
        SceneManager.LoadScene("Home");
        var given = new bool[1];
        AdmobManager.Instance.ShowVideo(Reward(given));
        EngineHost.Run(0.1f);
        Assert.False(given[0]);
        // The first call does not run the reward and the second does. Time scale must be back to 1
        // afterwards.
        AdmobManager.Instance.ShowVideo(Reward(given));
        EngineHost.Run(0.1f);
        Assert.True(given[0]);
        Assert.Equal(1f, Time.timeScale);
    }
}
