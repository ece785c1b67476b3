/*
 * Plays the level choice opened from Home: support ships taken from stock, bought with gold or
 * free with VIP, and drone missions that need the drone owned. It also covers the return from a
 * drone mission to a plain campaign level and the ship skin switch on the player controller.
 * Buttons are pressed through Commands.Run lines, and results are read from ItemManager and
 * GameManager statics, DecodeData and PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ShipChoiceTests : SceneTest
{
    // The level choice, opened from Home as the player does.
    static void OpenLevelChoice()
    {
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.5f);
        Commands.Run("click BtnSingleplayer");
        EngineHost.Run(0.2f);
    }

    [Fact]
    public void ASupportShipIsTakenFromItsCountOrBoughtWithGoldOrFreeWithVipAndFliesInTheLevel()
    {
        // With one ship 2 in stock, picking it sets startShip to 1 and uses up the stock (1 → 0),
        // and the sprite at index 1 is shown.
        PlayerPrefs.SetInt("NumSpaceship2", 1);
        DecodeData.Set(GAMESTATE.GOLD, 400);
        OpenLevelChoice();
        Commands.Run("click BtnSupportShip");
        EngineHost.Run(0.05f);
        Commands.Run("click BtnShip2");
        Assert.Equal((1, 0), (ItemManager.startShip, PlayerPrefs.GetInt("NumSpaceship2")));
        Assert.Same(UICustomItem.Instance.sprSpaceship[1], UICustomItem.Instance.imgSpaceship.sprite);

        Commands.Run("click BtnSupportShip");
        Commands.Run("click BtnShip3");
        // Ship 3 costs 500 and the player has 400, so the purchase fails. After 200 more from a
        // spin the player has 600, and buying leaves 100.
        Assert.Equal("500", DialogBuyItem.Instance.goldText.text);
        EngineHost.Run(0.4f);
        Commands.Run("click BtnBuyYes");
        Assert.Equal(("Not enough gold", 1, 400), (DialogConfirm.Instance.textContent.text, ItemManager.startShip, DecodeData.Get(GAMESTATE.GOLD)));

        GoldInapp.Instance.UpdateGold(200, CollectGold.Spin);
        Commands.Run("click BtnShip3");
        EngineHost.Run(0.4f);
        Commands.Run("click BtnBuyYes");
        Assert.Equal((2, 100), (ItemManager.startShip, DecodeData.Get(GAMESTATE.GOLD)));

        // With VIP 3, ship 2 is free and gold stays at 100. vip is static, so it is reset before
        // play.
        ItemManager.vip = 3;
        Commands.Run("click BtnSupportShip");
        Commands.Run("click BtnShip2");
        Assert.Equal((1, 100), (ItemManager.startShip, DecodeData.Get(GAMESTATE.GOLD)));
        ItemManager.vip = 0;

        Commands.Run("click BtnStartGame");
        EngineHost.Run(0.1f);
        // Starting the level flies playerType[1] and returns startShip to 0.
        Assert.Equal((true, 0), (Player.Instance.playerType[1].activeSelf, ItemManager.startShip));
    }

    [Fact]
    public void ADroneMissionStartsForAnOwnedDroneAndSendsToUpgradeOtherwise()
    {
        // Drone 2 is owned, so its mission loads the level as drone 2's special.
        DecodeData.Set(GAMESTATE.MINI_SHIP + 2, 1);
        OpenLevelChoice();
        Commands.Run("click BtnMission2");
        EngineHost.Run(0.05f);
        Commands.Run("click BtnStartDrone");
        Assert.Equal(("Loading", true, 2), (SceneManager.GetActiveScene().name, ItemManager.isSpecialDrone, ItemManager.levelDroneSpecial));
        ItemManager.isSpecialDrone = ItemManager.isSpecialMode = false;

        // With all its modes passed, the mode picked (its skin owned) is the one played.
        DecodeData.Set("PassDroneSpecial2", 3);
        // With PassDroneSpecial2 at 3 and skin 51 owned, Hard picks special mode 1.
        DecodeData.Set(GAMESTATE.SKIN + "51", 1);
        OpenLevelChoice();
        Commands.Run("click BtnMission2");
        EngineHost.Run(0.05f);
        Commands.Run("click BtnHard");
        Commands.Run("click BtnStartDrone");
        Assert.Equal(("Loading", 1), (SceneManager.GetActiveScene().name, ItemManager.droneSpecialMode));
        // Clears the special flags, which are static, before the next attempt.
        ItemManager.isSpecialDrone = ItemManager.isSpecialMode = false;

        OpenLevelChoice();
        Commands.Run("click BtnMission5");
        EngineHost.Run(0.05f);
        Commands.Run("click BtnStartDrone");
        // Drone 5 is not owned, so a dialog appears and its Yes goes to Upgrade.
        Assert.Equal("You must own this ship", DialogConfirm.Instance.textContent.text);
        Commands.Run("click Yes");
        Assert.Equal("Upgrade", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AfterADroneMissionItsNextLeadsToTheLevelChoiceThatPlaysTheCampaignLevelPicked()
    {
        DecodeData.Set(GAMESTATE.MINI_SHIP + 1, 1);
        OpenLevelChoice();
        Commands.Run("click BtnMission1");
        EngineHost.Run(0.05f);
        Commands.Run("click BtnStartDrone");
        EngineHost.Run(0.1f);
        // The drone mission is won, and its next button leads to the level choice. Level 1 must
        // then start as a plain campaign level with both special flags cleared.
        BoosterTests.WinLevel();
        Commands.Run("click BtnDroneNext");
        EngineHost.Run(0.2f);
        Commands.Run("click BtnLevel1");
        string log = Line("click BtnStartGame");
        bool special = ItemManager.isSpecialMode || ItemManager.isSpecialDrone;
        Assert.Contains("PlayMode mode=Camgpaign", log);
        Assert.Equal(("Loading", 1, false), (SceneManager.GetActiveScene().name, GameManager.levelScene, special));
    }

    [Fact]
    public void ChangeSkinShowsThatSkinOnlyAndItsIntroPlaysOncePlayStarts()
    {
        MGShipSkinController skins = null;
        GameManager.levelScene = 1;
        SceneManager.LoadScene("Loading");
        var holder = new GameObject("Skins");
        // The holder stays inactive until every skin and its lasers and animator exist, and is
        // then activated.
        holder.SetActive(false);
        skins = holder.AddComponent<MGShipSkinController>();
        skins.playerCtrl = PlayerController.Instance;
        skins.skins = Enumerable.Range(0, 3).Select(i =>
        {
            var go = new GameObject("Skin" + i);
            go.transform.SetParent(holder.transform, false);
            var skin = go.AddComponent<MGShipSkin>();
            skin.laserContainers = new[] { new GameObject("Lasers" + i) };
            skin.laserContainers[0].transform.SetParent(go.transform, false);
            skin.anim = go.AddComponent<Animator>();
            return skin;
        }).ToArray();
        holder.SetActive(true);
        // ChangeSkin(1) shows only skin 1 and gives it to the player controller. Its lasers are
        // off after one frame, and its animator is enabled once GameManager has counted two moves.
        skins.ChangeSkin(1);
        Assert.Equal(new[] { false, true, false }, skins.skins.Select(s => s.gameObject.activeSelf));
        Assert.Same(skins.skins[1], PlayerController.Instance.currentMGShipSkin);
        EngineHost.Frame();
        Assert.False(skins.skins[1].laserContainers[0].activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(GameManager.Instance.countMove >= 2);
        Assert.True(skins.skins[1].anim.enabled);
        // Switching to skin 0 makes its laser container active.
        skins.ChangeSkin(0);
        Assert.True(skins.skins[0].laserContainers[0].activeSelf);
    }
}
