/*
 * Checks single Home-scene components: the confirm and buy dialogs, the gold and crystal balance,
 * the quest data tables, scene buttons, the gift strip, push notifications and localized text. The
 * constructor loads Home and runs one frame before every test, so singletons such as
 * DialogConfirm.Instance and GoldInapp.Instance are in place. Shown reports whether a button's
 * GameObject is active.
 */
using System.Linq;
using UnityEngine.UI;
using Firebase.Messaging;
using Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests : SceneTest
{
    public HomeTests()
    {
        SceneManager.LoadScene("Home");
        EngineHost.Frame();
    }

    static bool Shown(Button b) => b.gameObject.activeSelf;

    [Fact]
    public void ConfirmDialogRunsTheChosenActionThenHides()
    {
        int yes = 0, no = 0;
        DialogConfirm dialog = DialogConfirm.Instance;
        // With both a yes and a no action plus the title "Shop", the dialog shows Yes and No but
        // not Ok.
        dialog.Show("Buy it?", () => yes++, () => no++, "Shop");
        Assert.Equal((true, true, true, false), (dialog.gameObject.activeSelf, Shown(dialog.YesButton), Shown(dialog.NoButton), Shown(dialog.OkButton)));
        Assert.Equal(("Buy it?", "Shop"), (dialog.textContent.text, dialog.txtTit.text));
        // Yes runs only the yes action, once, and hides the dialog; No does the same for the no
        // action.
        Commands.Run("click Yes");
        Assert.Equal((1, 0, false), (yes, no, dialog.gameObject.activeSelf));
        dialog.Show("Sure?", () => yes++, () => no++);
        Commands.Run("click No");
        Assert.Equal((1, 1, false), (yes, no, dialog.gameObject.activeSelf));
        // ShowInapp takes one action, and Ok runs it.
        dialog.ShowInapp("Bought", () => yes++);
        Commands.Run("click Ok");
        Assert.Equal((2, 1), (yes, no));
    }

    [Fact]
    public void ConfirmDialogWithoutAYesActionShowsOkOnly()
    {
        DialogConfirm dialog = DialogConfirm.Instance;
        // Given only a message, the dialog offers Ok alone, and Ok hides it.
        Commands.Run("DialogConfirm.Show Saved");
        Assert.Equal((false, false, true), (Shown(dialog.YesButton), Shown(dialog.NoButton), Shown(dialog.OkButton)));
        Commands.Run("click Ok");
        Assert.False(dialog.gameObject.activeSelf);
    }

    [Fact]
    public void BuyItemDialogShowsThePriceAndBuysOnConfirm()
    {
        bool bought = false;
        DialogBuyItem dialog = DialogBuyItem.Instance;
        // 2 picks the sprite at index 2 of listSprite and 1500 is the price shown. After half a
        // second the dialog is expected at y 0.
        dialog.Show(2, 1500, () => bought = true);
        EngineHost.Run(0.5f);
        Assert.Equal(("1500", 0f), (dialog.goldText.text, dialog.transform.position.y));
        Assert.Same(dialog.images.listSprite[2], dialog.images.GetComponent<SpriteRenderer>().sprite);
        // Confirming runs the buy action, moves the dialog to y -10 and clears checkShow.
        dialog.OnClickYes();
        Assert.Equal((true, -10f, false), (bought, dialog.transform.position.y, dialog.checkShow));
    }

    [Fact]
    public void GoldAndCrystalAreSpentFromTheBalanceKeptInPrefs()
    {
        // Trace: gold 1000 - 400 = 600 and crystals 5 - 2 = 3, which the labels must show.
        GoldInapp.Instance.UpdateGold(1000, CollectGold.Spin);
        GoldInapp.Instance.UpdateGold(-400, SpendGold.Spin);
        GoldInapp.Instance.UpdateCrystal(5, CollectCrystal.Spin);
        GoldInapp.Instance.UpdateCrystal(-2, SpendCrystal.Card);
        Assert.Equal(("600", "3"), (GoldInapp.Instance.txtGold.text, GoldInapp.Instance.txtCrystal.text));
        // CheckGold passes when the cost equals the balance (600) and fails one above it (601).
        // CheckCrystal(4) fails against a balance of 3.
        Assert.True(GoldInapp.Instance.CheckGold(600));
        Assert.False(GoldInapp.Instance.CheckGold(601));
        Assert.False(GoldInapp.Instance.CheckCrystal(4));
        PlayerPrefs.Save();
        // The balance must survive a reset. The prefs file must not contain the plain text "600".
        EngineHost.Reset();
        Assert.Equal((600, 3), (DecodeData.Get(GAMESTATE.GOLD), DecodeData.Get(GAMESTATE.CRYSTAl)));
        Assert.DoesNotContain("600", System.IO.File.ReadAllText(PlayerPrefs.Path));
    }

    [Fact]
    public void QuestTablesLoadFromTheDataFiles()
    {
        var daily = LoadDataJson.instance.listDailyQuest;
        // Exactly 44 daily quests with ids 1 to 44 in order, each with a go value from 1 to 20.
        Assert.Equal(44, daily.Count);
        Assert.Equal(Enumerable.Range(1, 44), daily.Select(q => q.id));
        Assert.All(daily, q => Assert.InRange(q.go, 1, 20));
        var weekly = WeekyQuestManager.instance.listWeekyQuest;
        // Twelve weekly quests with ids 1 to 12; the first has a target of 10.
        Assert.Equal(Enumerable.Range(1, 12), weekly.Select(q => q.questID));
        Assert.Equal(10, weekly[0].target);
    }

    [Fact]
    public void HomeButtonsLoadTheirScenes()
    {
        // Commands.Run calls a method given as Class.Method. Home is loaded again before the
        // second call because the first call leaves it.
        Commands.Run("HomeManager.OnTournamentClick");
        Assert.Equal("Tournament", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("Home");
        Commands.Run("ButtonHomeController.StartGame");
        Assert.Equal("ChoseLevel", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GiftStripShowsTheMessageAfterTwoSecondsAboveLevelThree()
    {
        // A pending message and level 4, above the threshold of 3. The message button must still
        // be hidden at 1.9 seconds and shown by 2.1 seconds.
        GAMESTATE.IsMessage = 1;
        GAMESTATE.Mes.Content = "Welcome back";
        DecodeData.Set(GAMESTATE.LEVEL, 4);
        SceneManager.LoadScene("Home");
        Giftcontrol gift = Giftcontrol.Instance;
        EngineHost.Run(1.9f);
        Assert.False(Shown(gift.btnMessage));
        EngineHost.Run(0.2f);
        Assert.Equal((true, false), (Shown(gift.btnMessage), Shown(gift.btnSubscription)));
        Commands.Run("click BtnMessage");
        Assert.Equal("Welcome back", UIDialogMessage.Instance.txtContent.text);
        Assert.True(UIDialogMessage.Instance.gameObject.activeSelf);
        // The message flag is cleared again so later tests start without a pending message.
        GAMESTATE.IsMessage = 0;
    }

    [Fact]
    public void GiftStripOffersTheSubscriptionOrNothingAtLevelThree()
    {
        // With Golden_Subscription set, level 3 shows no subscription button. Level 5 shows it
        // with the sprite at listSubs[1], and the message button stays hidden.
        PlayerPrefs.SetInt("Golden_Subscription", 1);
        DecodeData.Set(GAMESTATE.LEVEL, 3);
        SceneManager.LoadScene("Home");
        EngineHost.Run(2.1f);
        Assert.False(Shown(Giftcontrol.Instance.btnSubscription));
        DecodeData.Set(GAMESTATE.LEVEL, 5);
        SceneManager.LoadScene("Home");
        EngineHost.Run(2.1f);
        Giftcontrol gift = Giftcontrol.Instance;
        Assert.Equal((false, true), (Shown(gift.btnMessage), Shown(gift.btnSubscription)));
        Assert.Same(gift.listSubs[1], gift.btnSubscription.image.sprite);
        Commands.Run("click BtnGift");
        Assert.Equal("Gift", SceneManager.GetActiveScene().name);
        // showSubscription is set back to NONE so the offer does not carry over into other tests.
        SubscriptionManager.showSubscription = SubType.NONE;
    }

    /// <summary>
    /// A Notification that only counts received messages, so the test can see whether it subscribed
    /// to pushes.
    /// </summary>
    class CountingNotification : Notification
    {
        public int received;
        public override void OnMessageReceived(object sender, MessageReceivedEventArgs e) => received++;
    }

    [Theory]
    [InlineData(2, 0)]
    [InlineData(3, 1)]
    public void NotificationSubscribesToPushMessagesFromLevelThree(int level, int expected)
    {
        DecodeData.Set(GAMESTATE.LEVEL, level);
        CountingNotification n = null;
        Load(() => n = new GameObject("Notification").AddComponent<CountingNotification>());
        EngineHost.Frame();
        // A simulated push arrives after one frame. Level 2 must not receive it and level 3 must
        // receive it once.
        FirebaseMessaging.Receive(new FirebaseMessage());
        Assert.Equal(expected, n.received);
    }

    [Fact]
    public void LocalizationFillsTheTablesTextWithItsArguments()
    {
        LocalizationManager texts = TSingleton<LocalizationManager>.Instance;
        // The argument 70000 is filled into the key's text.
        Assert.Equal("You need at least 70000 combat power", texts.GetLocalizedValue(LocalizationKey.txt_cp_at_least_x, 70000));
        Assert.Equal("Not enough gold", texts.GetLocalizedValue("msg_not_enough_gold"));
        // An unknown key comes back as itself.
        Assert.Equal("msg_unknown", texts.GetLocalizedValue("msg_unknown"));
    }
}
