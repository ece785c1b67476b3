using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShipChoiceTests : SceneTest
{
    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Button Button(string name, Transform parent)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    // The level's play popup with its support-ship chooser, as the level choice holds them.
    static UIChooseSpaceship OpenChooser()
    {
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.2f);
        Transform canvas = GameObject.Find("Canvas").transform;
        var play = Ui("UICustomItem", canvas, false).AddComponent<UICustomItem>();
        play.btnPlay = Button("BtnPlay", play.transform);
        play.btnClose = Button("BtnClose", play.transform);
        play.imgSpaceship = Ui("Ship", play.transform).AddComponent<Image>();
        play.sprSpaceship = Enumerable.Range(0, 11).Select(_ => new Sprite()).ToArray();
        play.objChosen = Ui("Chosen", play.transform, false);
        var chooser = Ui("UIChooseSpaceship", canvas, false).AddComponent<UIChooseSpaceship>();
        chooser.btnSpaceship = Enumerable.Range(2, 9).Select(i => Button("BtnShip" + i, chooser.transform)).ToArray();
        chooser.txtCountSpaceship = chooser.btnSpaceship.Select(b => Ui("Count", b.transform).AddComponent<Text>()).ToArray();
        chooser.btnOk = Button("BtnOk", chooser.transform);
        chooser.Show();
        EngineHost.Run(0.05f);
        return chooser;
    }

    [Fact]
    public void ASupportShipIsTakenFromItsCountOrBoughtWithGoldAndVipGivesItFree()
    {
        PlayerPrefs.SetInt("NumSpaceship2", 1);
        DecodeData.Set(GAMESTATE.GOLD, 400);
        UIChooseSpaceship chooser = OpenChooser();
        Commands.Run("click BtnShip2");
        Assert.Equal((1, 0), (ItemManager.startShip, PlayerPrefs.GetInt("NumSpaceship2")));
        Assert.Same(UICustomItem.Instance.sprSpaceship[1], UICustomItem.Instance.imgSpaceship.sprite);

        chooser.Show();
        Commands.Run("click BtnShip3");
        Assert.Equal("500", DialogBuyItem.Instance.goldText.text);
        DialogBuyItem.Instance.OnClickYes();
        Assert.Equal(("Not enough gold", 1, 400), (DialogConfirm.Instance.textContent.text, ItemManager.startShip, DecodeData.Get(GAMESTATE.GOLD)));

        GoldInapp.Instance.UpdateGold(200, CollectGold.Spin);
        Commands.Run("click BtnShip3");
        DialogBuyItem.Instance.OnClickYes();
        Assert.Equal((2, 100), (ItemManager.startShip, DecodeData.Get(GAMESTATE.GOLD)));

        ItemManager.vip = 3;
        chooser.Show();
        Commands.Run("click BtnShip2");
        Assert.Equal((1, 100), (ItemManager.startShip, DecodeData.Get(GAMESTATE.GOLD)));
        ItemManager.vip = 0;
        ItemManager.startShip = 0;
    }

    static UIPopupSpecialDrone OpenDroneMission()
    {
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.2f);
        Transform canvas = GameObject.Find("Canvas").transform;
        var popup = Ui("UIPopupSpecialDrone", canvas, false).AddComponent<UIPopupSpecialDrone>();
        Transform t = popup.transform;
        popup.txtNameMission = Ui("Name", t).AddComponent<Text>();
        popup.btnClose = Button("BtnCloseDrone", t);
        popup.btnStart = Button("BtnStartDrone", t);
        popup.btnMedium = Button("BtnMedium", t);
        popup.btnHard = Button("BtnHard", t);
        popup.btnCrazy = Button("BtnCrazy", t);
        popup.imgShip = Enumerable.Range(0, 3).Select(i => Ui("Ship" + i, t).AddComponent<Image>()).ToArray();
        popup.imgDrone = Ui("Drone", t).AddComponent<Image>();
        popup.sprShip = Enumerable.Range(0, 27).Select(_ => new Sprite()).ToArray();
        popup.sprDrone = Enumerable.Range(0, 9).Select(_ => new Sprite()).ToArray();
        popup.selectState = Enumerable.Range(0, 3).Select(i => Ui("Select" + i, t, false)).ToArray();
        popup.disableDrone = Ui("Disable", t, false);
        popup.imgProgress = Ui("Progress", t).AddComponent<Image>();
        popup.awardTicket = Ui("Ticket", t, false);
        popup.imgCoin = Ui("Coin", t).AddComponent<Image>();
        popup.txtCoin = Ui("TextCoin", t).AddComponent<Text>();
        popup.txtTicket = Ui("TextTicket", t).AddComponent<Text>();
        return popup;
    }

    [Fact]
    public void ADroneMissionStartsForAnOwnedDroneAndSendsToUpgradeOtherwise()
    {
        DecodeData.Set(GAMESTATE.MINI_SHIP + 2, 1);
        UIPopupSpecialDrone popup = OpenDroneMission();
        popup.Show(1);
        EngineHost.Run(0.05f);
        Commands.Run("click BtnStartDrone");
        Assert.Equal(("Loading", true, 2), (SceneManager.GetActiveScene().name, ItemManager.isSpecialDrone, ItemManager.levelDroneSpecial));
        ItemManager.isSpecialDrone = ItemManager.isSpecialMode = false;

        popup = OpenDroneMission();
        popup.Show(4);
        EngineHost.Run(0.05f);
        Commands.Run("click BtnStartDrone");
        Assert.Equal("You must own this ship", DialogConfirm.Instance.textContent.text);
        Commands.Run("click Yes");
        Assert.Equal("Upgrade", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ChangeSkinShowsThatSkinOnlyAndItsIntroPlaysOncePlayStarts()
    {
        MGShipSkinController skins = null;
        GameManager.levelScene = 1;
        SceneManager.LoadScene("Loading");
        var holder = new GameObject("Skins");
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
        skins.ChangeSkin(1);
        Assert.Equal(new[] { false, true, false }, skins.skins.Select(s => s.gameObject.activeSelf));
        Assert.Same(skins.skins[1], PlayerController.Instance.currentMGShipSkin);
        EngineHost.Frame();
        Assert.False(skins.skins[1].laserContainers[0].activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(GameManager.Instance.countMove >= 2);
        Assert.True(skins.skins[1].anim.enabled);
        skins.ChangeSkin(0);
        Assert.True(skins.skins[0].laserContainers[0].activeSelf);
    }
}
