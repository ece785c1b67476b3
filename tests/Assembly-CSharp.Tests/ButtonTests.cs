/*
 * Drives the campaign gameplay scene's world buttons through the command line and checks the state
 * they leave: booster counts in PlayerPrefs, gold held by DecodeData, the item flags on
 * ItemManager, the pause and sound settings, and the scene a result button loads. Each test begins
 * with Play, which clears the five static booster flags before the level loads, so that no flag
 * carries over from an earlier test. Click runs one command and then one engine frame, so the
 * tap's effects are in place before the asserts read them.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The gameplay scene's buttons tapped in the world (ButtonController), as the start's `click Name` taps them.
public class ButtonTests : SceneTest
{
    // Loads the campaign level as the level choice does, and runs its first frames.
    static void Play()
    {
        // These flags are static fields, so they outlive scene loads and tests; clearing them here
        // makes each test start with all five boosters off.
        ItemManager.powerUp = ItemManager.superPower = ItemManager.life = ItemManager.activeBoom = ItemManager.activeInvi = false;
        // Qualified with SceneTest because this class's own parameterless Play hides the inherited
        // one, and an unqualified call here would call itself without end.
        SceneTest.Play();
    }

    static void Click(string name)
    {
        Commands.Run("click " + name);
        // The extra frame lets whatever the tap started settle before a test reads flags, prefs or
        // dialog state.
        EngineHost.Frame();
    }

    /// <summary>
    /// Gold is read and set through DecodeData throughout these tests, never through PlayerPrefs
    /// directly.
    /// </summary>
    static int Gold => DecodeData.Get(GAMESTATE.GOLD, 0);

    /// <summary>
    /// Reads the carried-count label from the button's Count child; the tests expect it as x
    /// followed by the number, so x0 once the last one is used.
    /// </summary>
    static string Count(string button) => GameObject.Find(button).transform.Find("Count").GetComponent<TextMesh>().text;

    // Each booster: its button, whether it is on, the prefs key of how many are carried, and its price.
    static readonly (string button, Func<bool> on, string key, int price)[] Boosters =
    {
        ("BtnActivePower", () => ItemManager.powerUp, "NumPower", 1000),
        ("BtnActiveSuper", () => ItemManager.superPower, "NumSuper", ButtonController.goldPower),
        ("BtnActiveLife", () => ItemManager.life, "NumLife", 5000),
        ("BtnActiveBoom", () => ItemManager.activeBoom, "NumBoom", 4000),
        ("BtnActiveShield", () => ItemManager.activeInvi, "NumShield", ButtonController.goldSuper),
    };

    /// <summary>
    /// The first loop uses a carried booster and gives it back, in table order; the second has none
    /// carried and exactly the price in gold, so a buy through the dialog leaves 0.
    /// </summary>
    [Fact]
    public void EachBoosterButtonUsesOneCarriedOrBuysOne()
    {
        // One of each is set before Play, so the counts are in place when the level loads.
        foreach (var booster in Boosters) PlayerPrefs.SetInt(booster.key, 1);
        Play();
        foreach (var booster in Boosters)
        {
            // One carried: it is on, and none is left.
            Click(booster.button);
            Assert.True(booster.on(), booster.button);
            Assert.Equal((0, "x0"), (PlayerPrefs.GetInt(booster.key), Count(booster.button)));
            // Tapped again: off, and given back.
            Click(booster.button);
            Assert.False(booster.on(), booster.button);
            Assert.Equal(1, PlayerPrefs.GetInt(booster.key));
        }

        foreach (var booster in Boosters)
        {
            PlayerPrefs.SetInt(booster.key, 0);
            // UpdateData follows the pref change so that ItemManager takes up the count of zero
            // before the tap, and the tap meets none carried.
            Singleton<ItemManager>.Instance.UpdateData();
            // Gold equals the price, so a buy at that price leaves exactly 0; for the life
            // booster, 5000 set and 5000 spent.
            DecodeData.Set(GAMESTATE.GOLD, booster.price);
            // None carried: the buy dialog offers one at its price; yes buys it and turns it on.
            Click(booster.button);
            // The 0.4 s run gives the buy dialog time to come up before checkShow is read.
            EngineHost.Run(0.4f);
            Assert.True(DialogBuyItem.Instance.checkShow);
            Assert.Equal(booster.price.ToString(), DialogBuyItem.Instance.goldText.text);
            Assert.False(booster.on());
            Click("BtnBuyYes");
            Assert.True(booster.on(), booster.button);
            Assert.Equal(0, Gold);
            Assert.False(DialogBuyItem.Instance.checkShow);
        }
    }

    [Fact]
    public void ABoosterIsNotBoughtWhenGoldIsShort()
    {
        // 900 gold is short of the power booster's 1000, so Yes must refuse, leave the 900
        // untouched and turn to the confirm dialog that offers the shop.
        DecodeData.Set(GAMESTATE.GOLD, 900);
        Play();
        Click("BtnActivePower");
        EngineHost.Run(0.4f);
        Click("BtnBuyYes");
        Assert.False(ItemManager.powerUp);
        Assert.Equal(900, Gold);
        Assert.True(DialogConfirm.Instance.gameObject.activeSelf);
        // Its Yes opens the shop on the gold tab, and nothing else loads.
        Click("Yes");
        EngineHost.Run(1f);
        Assert.Equal(("Loading", true, 0), (SceneManager.GetActiveScene().name, DialogInapp.Instance.gameObject.activeSelf, DialogInapp.Instance.tab));
    }

    [Fact]
    public void OnceTheRunIsOverNoBoosterIsUsedOrBought()
    {
        PlayerPrefs.SetInt("NumPower", 1);
        DecodeData.Set(GAMESTATE.GOLD, 5000);
        Play();
        // Polls in 0.25 s steps, at most 40 of them (10 s), until SafeLife turns false, and only
        // then sends a bullet at the ship.
        for (int i = 0; i < 40 && Player.Instance.SafeLife; i++) EngineHost.Run(0.25f);
        PoolUtils.Spawn<EBull>("BullEnemy", Player.Instance.transform.position + Vector3.up, Quaternion.identity).speed = 5f;
        EngineHost.Run(0.5f);
        Click("BtnSkip");
        Assert.True(UIGameplay.instance.dialogLose.activeSelf);

        Click("BtnActivePower");
        Click("BtnActiveLife");
        // Neither tap took effect: power stays off with its one carried, and the life booster,
        // with none carried, opened no buy dialog.
        Assert.Equal((false, 1, false), (ItemManager.powerUp, PlayerPrefs.GetInt("NumPower"), DialogBuyItem.Instance.checkShow));
    }

    [Fact]
    public void PauseStopsTimeAndResumeRestartsIt()
    {
        Play();
        Assert.Equal(GameManager.State.Playing, GameManager.state);
        Click("BtnPauseGame");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(ItemManager.isPause);
        Assert.True(GameObject.Find("PausePanel") != null);
        float time = Time.time;
        EngineHost.Run(1f);
        Assert.Equal(time, Time.time);

        Click("BtnResumeGame");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ItemManager.isPause);
        Assert.True(GameObject.Find("PausePanel") == null);
        EngineHost.Run(1f);
        Assert.True(Time.time > time + 0.9f);
    }

    [Fact]
    public void TheSoundAndMusicButtonsSwitchTheSettingsKeptInPrefs()
    {
        Play();
        Click("BtnPauseGame");
        Click("BtnSound");
        // Settings are ints, 1 on and 0 off; Music is read with a default of 1 because it has not
        // been written before the first Music tap.
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("Sound"), PlayerPrefs.GetInt("Music", 1)));
        Assert.True(GameObject.Find("SoundOff") != null);
        Click("BtnMusic");
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.True(GameObject.Find("MusicOff") != null);

        Click("BtnSound");
        Click("BtnMusic");
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Sound"), PlayerPrefs.GetInt("Music")));
        Assert.True(GameObject.Find("SoundOff") == null && GameObject.Find("MusicOff") == null);
        Click("BtnResumeGame");
    }

    // A result screen's button, two deep in its dialog, with the play popup its replay opens.
    static ButtonController ResultButton(ButtonController.Method method)
    {
        var dialog = new GameObject("DialogResult");
        // The button is created inactive under DialogResult/Buttons, so its component is added and
        // set up before the button is switched on; the replay methods then hide that dialog, the
        // button's grandparent.
        GameObject button = Child(Child(dialog, "Buttons"), "Btn" + method, false);
        var controller = button.AddComponent<ButtonController>();
        controller.methodName = method;
        controller.gob = new GameObject("PlayPopup");
        // The popup starts hidden, so that a replay can be seen opening it.
        controller.gob.SetActive(false);
        button.SetActive(true);
        EngineHost.Frame();
        return controller;
    }

    [Fact]
    public void TheResultScreenButtonsGoHomeToTheNextLevelOrReplay()
    {
        DecodeData.Set(GAMESTATE.LEVEL, 3);
        // The highest level reached is 3 and play starts from level 2: the home buttons leave
        // levelScene at 2, the next buttons move it to 3.
        foreach (var (method, scene, level) in new[] { (ButtonController.Method.HomeVictory, "Home", 2), (ButtonController.Method.HomeLose, "Home", 2),
            (ButtonController.Method.NextVictory, "ChoseLevel", 3), (ButtonController.Method.NextLevel, "ChoseLevel", 3) })
        {
            Play(2);
            ResultButton(method).OnMouseUpAsButton();
            EngineHost.Run(0.1f);
            Assert.Equal((scene, level), (SceneManager.GetActiveScene().name, GameManager.levelScene));
        }
        foreach (var method in new[] { ButtonController.Method.ReplayVictory, ButtonController.Method.Replay })
        {
            Play(2);
            ButtonController replay = ResultButton(method);
            replay.OnMouseUpAsButton();
            Assert.Equal((false, true), (replay.transform.parent.parent.gameObject.activeSelf, replay.gob.activeSelf));
        }
    }

    [Fact]
    public void TheReviveButtonHiddenAsItOpensShowsAtItsSizeOnceAReviveIsLeft()
    {
        Play();
        // With relifeInlevel true the button hides itself as it opens; once it is false, switching
        // the button on again leaves it at full scale.
        GameManager.relifeInlevel = true;
        ButtonController relife = ResultButton(ButtonController.Method.Relife);
        Assert.False(relife.gameObject.activeSelf);
        GameManager.relifeInlevel = false;
        relife.gameObject.SetActive(true);
        EngineHost.Frame();
        Assert.Equal(Vector3.one, relife.transform.localScale);
    }
}
