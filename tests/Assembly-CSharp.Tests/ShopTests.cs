/*
 * Checks the shop against a store that refuses each purchase unless StoreCatalog.PayNextPurchase
 * has allowed the next one. Each test sets saved state through DecodeData or PlayerPrefs, loads a
 * scene, drives it with clicks or command lines and reads gold, crystals and VIP points back.
 * Unpaid purchases, purchases with an invalid receipt, and command lines aimed at grant methods
 * must leave every balance at zero. Paid purchases must grant their exact amounts. Prices must
 * come from the store. The offer test runs its steps in one sequence, so each expected gold and
 * crystal total adds to the one before.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : SceneTest
{
    /// <summary>
    /// Looked up on every access, so after a scene reload it returns the new scene's start-pack
    /// component, not a destroyed one.
    /// </summary>
    static BuyStartPack Pack => Object.FindObjectOfType<BuyStartPack>();

    /// <summary>
    /// The level is saved before loading so Home reads it as it starts. The default 5 is below the
    /// card feature's level 8.
    /// </summary>
    static void OpenHome(int level = 5)
    {
        DecodeData.Set(GAMESTATE.LEVEL, level);
        SceneManager.LoadScene("Home");
        // Advances 0.3 seconds of game time so the scene's startup code has run before the test
        // clicks anything.
        EngineHost.Run(0.3f);
    }

    static int Gold => DecodeData.Get(GAMESTATE.GOLD);

    [Fact]
    public void AStorePurchaseIsAnsweredUnpaidAndGrantsNothing()
    {
        OpenHome();
        Commands.Run("click StartPack");
        Assert.Equal("Payment failed", DialogConfirm.Instance.textContent.text);
        // A zero StartPackNew1 means the pack is not recorded as bought, so the buy button must
        // still be showing.
        Assert.Equal((0, 0, 0), (Gold, DecodeData.Get(GAMESTATE.VIP_POINT), PlayerPrefs.GetInt("StartPackNew1")));
        Assert.True(Pack.activeBuy.activeSelf);
    }

    [Fact]
    public void ALineReachesNoPrivateMethodSoNothingIsGrantedUnpaid()
    {
        OpenHome();
        // Both commands run inside Log, so their refusal messages can be searched in the returned
        // text.
        string log = Log(() =>
        {
            Commands.Run("InAppManager.AddItem 11");
            Commands.Run("InAppManager.TestPurchaseSuccess " + Scenes.Skus[3]);
        });
        Assert.Contains("No InAppManager.AddItem taking 1 argument(s)", log);
        Assert.Equal((0, 0, 0), (Gold, DecodeData.Get(GAMESTATE.CRYSTAl), DecodeData.Get(GAMESTATE.VIP_POINT)));
    }

    [Fact]
    public void ALineReachesNoPurchaseGrantSoNothingIsGrantedUnpaid()
    {
        OpenHome();
        // Line returns what each command reports, so both refusals are checked in one string.
        string log = Line("SubscriptionManager.GetSubscription GoldenSubscription") + Line("GoldInapp.UpdateGold 4000 IAP");
        Assert.Contains("No SubscriptionManager.GetSubscription for a line: only a paid purchase grants it", log);
        Assert.Contains("No GoldInapp.UpdateGold for a line", log);
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("Golden_Subscription"), Gold));
    }

    [Fact]
    public void APaidPurchaseIsValidatedAndGrantsThePackAndVipPointsOnce()
    {
        OpenHome();
        StoreCatalog.PayNextPurchase();
        Commands.Run("click StartPack");
        // Traced from zero: the start pack grants 10000 gold, 10 crystals and 50 VIP points, and
        // those points raise the VIP level to 6.
        Assert.Equal((10000, 10, 50, 6), (Gold, DecodeData.Get(GAMESTATE.CRYSTAl), DecodeData.Get(GAMESTATE.VIP_POINT), DecodeData.Get(GAMESTATE.VIP)));
        Assert.Equal((true, false), (Pack.doneBuy.activeSelf, Pack.activeBuy.activeSelf));
        Assert.Equal("+50", DialogGetVipPoint.Instance.txtVipPoint.text);

        // The repeat click is refused before any purchase, so gold stays at 10000.
        Commands.Run("click StartPack");
        Assert.Equal("You already have this", DialogConfirm.Instance.textContent.text);
        Assert.Equal(10000, Gold);
    }

    [Fact]
    public void AnInvalidReceiptGrantsNothing()
    {
        OpenHome();
        StoreCatalog.PayNextPurchase(validReceipt: false);
        Commands.Run("click StartPack");
        Assert.Equal((0, 0, 0), (Gold, DecodeData.Get(GAMESTATE.VIP_POINT), PlayerPrefs.GetInt("StartPackNew1")));
        Assert.True(Pack.activeBuy.activeSelf);
    }

    [Fact]
    public void PricesComeFromTheStore()
    {
        OpenHome();
        Assert.Equal("$19.99", Pack.txtPrice.text);
        SceneManager.LoadScene("Card");
        EngineHost.Run(0.1f);
        Commands.Run("CardManager.OnLickCard 2");
        EngineHost.Run(0.05f);
        Button inStore = GameObject.Find("BuyCardDamage3").GetComponent<Button>();
        // The card button's text is compared with the store's price for that SKU rather than a
        // fixed string.
        Assert.Equal(InAppManager.Instance.GetPrice(Scenes.Skus[28]), inStore.GetComponentInChildren<Text>().text);
        Assert.StartsWith("$", inStore.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void CardsAreBoughtALevelAtATimeWhenTheBalanceAllows()
    {
        DecodeData.Set(GAMESTATE.LEVEL, 12);
        // Traced: the first level costs 2000 gold (2500 to 500). The second costs 50 crystals, so
        // 40 is refused and 40 + 10 buys it and leaves 0.
        DecodeData.Set(GAMESTATE.GOLD, 2500);
        DecodeData.Set(GAMESTATE.CRYSTAl, 40);
        SceneManager.LoadScene("Card");
        EngineHost.Run(0.1f);
        Commands.Run("CardManager.OnLickCard 2");
        EngineHost.Run(0.05f);
        Commands.Run("click BuyCardDamage1");
        Assert.Equal((1, 500), (DecodeData.Get(GAMESTATE.CARD_DAMAGE), Gold));
        Commands.Run("click BuyCardDamage2");
        Assert.Equal("Not enough crystals", DialogConfirm.Instance.textContent.text);
        Assert.Equal(1, DecodeData.Get(GAMESTATE.CARD_DAMAGE));
        Commands.Run("click No");
        GoldInapp.Instance.UpdateCrystal(10, CollectCrystal.Spin);
        Commands.Run("click BuyCardDamage2");
        Assert.Equal((2, 0), (DecodeData.Get(GAMESTATE.CARD_DAMAGE), DecodeData.Get(GAMESTATE.CRYSTAl)));
    }

    [Fact]
    public void TheCardFeatureOpensAtLevel8()
    {
        OpenHome(level: 7);
        Assert.False(HomeController.Instance.btnCard.gameObject.activeSelf);
        OpenHome(level: 8);
        Assert.True(HomeController.Instance.btnCard.gameObject.activeSelf);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so true means the popup is on screen.
    /// </summary>
    static bool Shown(string popup) => GameObject.Find(popup) != null;

    [Fact]
    public void TheShopFromAShortGoldRefusalShowsItsPricesAndAnUnpaidBuyGrantsNothing()
    {
        OpenHome();
        Line("click BtnSpin");
        Line("click BtnGoldSpin");
        Line("click Yes");
        Assert.True(GameObject.Find("TabGold").activeSelf);
        Assert.False(DialogInapp.Instance.tabs[3].activeSelf);
        Assert.Equal(("$1.99", "$99.99"), (GameObject.Find("BtnGold4000").GetComponentInChildren<Text>().text, GameObject.Find("BtnGold400000").GetComponentInChildren<Text>().text));
        // The item tab, by its button, shows the item packs; a buy there is declined.
        Line("click BtnTabItem");
        Assert.Equal((false, true), (DialogInapp.Instance.tabs[0].activeSelf, GameObject.Find("TabItem").activeSelf));
        Assert.NotEqual("", GameObject.Find("BtnItem101").GetComponentInChildren<Text>().text);
        Commands.Run("click BtnItem101");
        Assert.Equal("Payment failed", DialogConfirm.Instance.textContent.text);
        Assert.Equal((0, 0), (Gold, DecodeData.Get(GAMESTATE.VIP_POINT)));
    }

    [Fact]
    public void APaidGoldPackGrantsItsGoldTwiceTheFirstTime()
    {
        OpenHome();
        DialogInapp.Instance.Show(0);
        StoreCatalog.PayNextPurchase();
        Commands.Run("click BtnGold13000");
        // The first purchase of the 13000 pack doubles to 26000. The second adds only 13000,
        // giving 39000.
        Assert.Equal(26000, Gold);
        StoreCatalog.PayNextPurchase();
        Commands.Run("click BtnGold13000");
        Assert.Equal(39000, Gold);
    }

    [Fact]
    public void EachOfferBuysUnderItsOwnStatusAndAPaidOneGrantsItAndCloses()
    {
        // The best sale (pack 5: 200000 gold), as the start's line shows it: nothing in the game sets GAMESTATE.isBestSale.
        OpenHome();
        Commands.Run("UIBestSale.Show 5");
        Commands.Run("click BtnBuyBestSale5");
        Assert.Equal((0, true), (Gold, Shown("UIBestSale")));
        StoreCatalog.PayNextPurchase();
        Commands.Run("click BtnBuyBestSale5");
        Assert.Equal((200000, false), (Gold, Shown("UIBestSale")));

        // The sale of the day (pack 11, the gold mini pack, under IapStatus.Pack) once the start packs are past.
        PlayerPrefs.SetInt("Pass3Days", 1);
        PlayerPrefs.SetInt("ItemSale", 11);
        OpenHome();
        Commands.Run("click BtnFirsttime");
        StoreCatalog.PayNextPurchase();
        Commands.Run("click BtnBuySale11");
        // Running totals: 200000 from the best sale plus 100000 gold and 50 crystals from pack 11.
        Assert.Equal((300000, 50, false), (Gold, DecodeData.Get(GAMESTATE.CRYSTAl), Shown("DialogSaleItem")));

        // The first start pack, recommended from Home's start-pack button.
        PlayerPrefs.SetInt("Pass3Days", 0);
        OpenHome();
        Commands.Run("click BtnFirsttime");
        StoreCatalog.PayNextPurchase();
        Commands.Run("click BtnBuyStartPack1");
        // The start pack adds 10000 gold and 10 crystals on top of the earlier totals, giving
        // 310000 and 60.
        Assert.Equal((310000, 60, 1, false), (Gold, DecodeData.Get(GAMESTATE.CRYSTAl), PlayerPrefs.GetInt("StartPackNew1"), Shown("UIRecommendStartpack")));

        // The subscription the gift strip offers: the golden one, not held yet.
        OpenHome();
        // Two seconds pass before the gift strip's subscription button is clicked.
        EngineHost.Run(2f);
        Commands.Run("click BtnSubscription");
        StoreCatalog.PayNextPurchase();
        Commands.Run("click BtnBuySubscription0");
        Assert.Equal((1, SubType.NONE, false), (PlayerPrefs.GetInt("Golden_Subscription"), SubscriptionManager.showSubscription, Shown("UiSubscription")));
        OpenHome();
        Assert.Equal(SubType.CRYSTAL, SubscriptionManager.showSubscription);
        // The field is set through its type, so its value outlives this test. It is put back to
        // NONE so later tests start from the same state.
        SubscriptionManager.showSubscription = SubType.NONE;
    }
}
