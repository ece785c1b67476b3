// The scene and prefab builders: each scene's root objects and components, as the Unity scene would hold them.
using FiBTournament;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Home", Home);
        // Scenes the joined scripts load, not built yet.
        foreach (string name in new[] { "ChoseLevel", "Tournament", "Gift" })
            EngineHost.RegisterScene(name, () => { });
    }

    static void Home()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("LoadDataJson").AddComponent<LoadDataJson>();
        new GameObject("WeekyQuestManager").AddComponent<WeekyQuestManager>();
        new GameObject("Notification").AddComponent<Notification>();
        new GameObject("HomeManager").AddComponent<HomeManager>();
        new GameObject("ButtonHomeController").AddComponent<ButtonHomeController>();
        new GameObject("WaitScene").AddComponent<WaitScene>().objLoading = Ui("Loading", null, false);

        Transform canvas = Ui("Canvas", null).transform;
        var gold = new GameObject("GoldInapp").AddComponent<GoldInapp>();
        gold.txtGold = Label("TextGold", canvas);
        gold.txtCrystal = Label("TextCrystal", canvas);
        gold.txtGoldUp = Label("TextGoldUp", canvas, false);

        var gift = Ui("Giftcontrol", canvas).AddComponent<Giftcontrol>();
        gift.btnMessage = Button("BtnMessage", gift.transform, null, false);
        gift.btnGift = Button("BtnGift", gift.transform, null);
        gift.btnSubscription = Button("BtnSubscription", gift.transform, null, false);
        gift.listSubs = new System.Collections.Generic.List<Sprite> { new Sprite(), new Sprite(), new Sprite() };

        var confirm = Ui("DialogConfirm", canvas, false).AddComponent<DialogConfirm>();
        confirm.textContent = Label("TextContent", confirm.transform);
        confirm.txtTit = Label("TextTitle", confirm.transform);
        confirm.YesButton = Button("Yes", confirm.transform, confirm.OnClickYes);
        confirm.NoButton = Button("No", confirm.transform, confirm.OnClickNo);
        confirm.OkButton = Button("Ok", confirm.transform, confirm.OnClickOk);

        Ui("UIDialogMessage", canvas, false).AddComponent<UIDialogMessage>().txtContent = Label("TextContent", canvas.Find("UIDialogMessage"));
        Ui("UiSubscription", canvas, false).AddComponent<UiSubscription>();

        var buy = new GameObject("DialogBuyItem").AddComponent<DialogBuyItem>();
        buy.transform.position = new Vector3(0, -10, 0);
        buy.images = new GameObject("Image").AddComponent<ImageChange>();
        buy.images.transform.SetParent(buy.transform, false);
        buy.images.gameObject.AddComponent<SpriteRenderer>();
        buy.images.sprites = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        buy.goldText = new GameObject("TextGold").AddComponent<TextMesh>();
        buy.goldText.transform.SetParent(buy.transform, false);
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, bool active = true) => Ui(name, parent, active).AddComponent<Text>();

    static Button Button(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        var button = Ui(name, parent, active).AddComponent<Button>();
        button.gameObject.AddComponent<Image>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }
}
