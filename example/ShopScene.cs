// The shop and the offer popups every screen holds (each product with its store sku from Skus, the store console's list),
// the name popup, the daily gift calendar and the mode recommendation.
using System.Collections.Generic;
using System.Linq;
using ABIPlugins;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The shop's tabs: the packs (InAppManager's pack numbers) and their skus. Tab 0 gold, 1 items, 2 event coins, 3 crystals.
    static readonly (string name, int[] packs, int[] skus)[] ShopTabs =
    {
        ("Gold", new[] { 4000, 13000, 30000, 70000, 200000, 400000 }, new[] { 1, 2, 3, 4, 5, 6 }),
        ("Item", new[] { 101, 102, 103, 104, 105, 106 }, new[] { 13, 14, 15, 16, 17, 0 }),
        ("Event", new[] { 50, 51, 52, 53, 54 }, new[] { 22, 23, 24, 25, 39 }),
        ("Crystal", new[] { 110, 112, 109, 108, 107, 111 }, new[] { 7, 8, 9, 10, 11, 12 }),
    };

    static void Offers(Transform canvas)
    {
        var shop = Ui("DialogInapp", canvas, false).AddComponent<DialogInapp>();
        shop.tabs = ShopTabs.Select(t => Ui("Tab" + t.name, shop.transform)).ToArray();
        shop.packs = new List<InappPack>();
        for (int i = 0; i < ShopTabs.Length; i++)
        {
            int tab = i;
            shop.packs.AddRange(Packs(shop.tabs[i].transform, "Btn" + ShopTabs[i].name, ShopTabs[i].packs, ShopTabs[i].skus));
            Button("BtnTab" + ShopTabs[i].name, shop.transform, () => shop.ShowTab(tab));
        }
        Close(shop);

        // Best sales 1..10, the sale packs 0..17, start packs 1..4 (the first is the Home tile's), subscriptions by SubscriptionState.
        var best = Ui("UIBestSale", canvas, false).AddComponent<UIBestSale>();
        best.packs = Packs(best.transform, "BtnBuyBestSale", Enumerable.Range(1, 10).ToArray(), Enumerable.Range(40, 10).ToArray());
        Close(best);
        var sale = Ui("DialogSaleItem", canvas, false).AddComponent<DialogSaleItem>();
        sale.packs = Packs(sale.transform, "BtnBuySale", Enumerable.Range(0, 18).ToArray(), Enumerable.Range(50, 18).ToArray());
        Close(sale);
        var starts = Ui("StartPackController", canvas, false).AddComponent<StartPackController>();
        starts.packs = Packs(starts.transform, "BtnStartPack", new[] { 1, 2, 3, 4 }, new[] { 18, 19, 20, 21 });
        Close(starts);
        var recommend = Ui("UIRecommendStartpack", canvas, false).AddComponent<UIRecommendStartpack>();
        recommend.packs = Packs(recommend.transform, "BtnBuyStartPack", new[] { 1, 2, 3, 4 }, new[] { 18, 19, 20, 21 });
        Close(recommend);
        var subscription = Ui("UiSubscription", canvas, false).AddComponent<UiSubscription>();
        subscription.packs = Packs(subscription.transform, "BtnBuySubscription", new[] { 0, 1, 2 }, new[] { 36, 37, 38 });
        Close(subscription);

        var name = Ui("UIInputName", canvas, false).AddComponent<UIInputName>();
        name.inputName = Ui("InputName", name.transform).AddComponent<InputField>();
        Button("BtnOkName", name.transform, name.ClickOk);

        // The 28-day calendar: gold growing day by day, crystals every seventh day.
        var gift = Ui("UIDailyGiftNew", canvas, false).AddComponent<UIDailyGiftNew>();
        gift.itemIds = Enumerable.Range(1, 28).Select(d => d % 7 == 0 ? ITEM_TYPE.Crystal : ITEM_TYPE.Gold).ToArray();
        gift.amounts = Enumerable.Range(1, 28).Select(d => d % 7 == 0 ? 10 * d / 7 : 500 * d).ToArray();
        gift.txtGift = Label("TextGift", gift.transform);
        gift.btnClaim = Button("BtnClaimGift", gift.transform);

        var play = Ui("UIRecommendPlay", canvas, false).AddComponent<UIRecommendPlay>();
        Button("BtnGoRecommend", play.transform, play.ClickGo);
        Close(play);
    }

    // The sign-in the name popup goes on to, on the screens whose clan button asks for it (Home holds it with its event button).
    static void SignIn(Transform canvas)
    {
        var login = Ui("PopupLoginFB", canvas, false).AddComponent<PopupLoginFB>();
        Button("BtnLogin", login.transform, login.ClickLogin);
    }

    static void Close(PopupBase popup) => Button("BtnClose" + popup.name, popup.transform, popup.Hide);

    // A buy button with its price for each pack, named prefix + pack.
    static List<InappPack> Packs(Transform parent, string prefix, int[] packs, int[] skus) =>
        packs.Select((pack, i) =>
        {
            Button buy = Button(prefix + pack, parent);
            return new InappPack { sku = Skus[skus[i]], pack = pack, btnBuy = buy, txtPrice = Label("TextPrice", buy.transform) };
        }).ToList();
}
