/*
 * Drives the Home scene end to end through SceneTest's helpers. Each test seeds saved progress in
 * PlayerPrefs and DecodeData, loads Home with StartHome, then clicks buttons by name through
 * Commands.Run and checks the active scene, popups and stored values. StartHome returns the log
 * written while Home loads, so tests can assert that no exception was logged or count log lines.
 * PlayedYesterday sets up a returning player whose stored day is one before today, and the
 * connection and leaderboard tests also start the local game server first.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using ABIPlugins;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeCoreTests : SceneTest
{
    /// <summary>
    /// Both read live on each use, so they reflect whichever scene and controller were loaded most
    /// recently.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;
    static HomeController Home => HomeController.Instance;

    /// <summary>
    /// Log returns the text logged during the action. The half second of engine time lets Home's
    /// start-up code and short waits finish before anything is asserted.
    /// </summary>
    static string StartHome() => Log(() =>
    {
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.5f);
    });

    [Fact]
    public void FirstRunStartsOnHomeWithMusicAndTheLevel()
    {
        // A fresh profile at level 2, so the level label is expected to read "Lv 2".
        DecodeData.Set(GAMESTATE.LEVEL, 2);
        string log = StartHome();
        Assert.DoesNotContain("Exception", log);
        Assert.Equal("Lv 2", Home.txtLevelMax.text);
        // The first AudioSource on SoundManager is treated as the music channel, and either of the
        // two menu tracks is accepted.
        AudioSource music = SoundManager.Instance.GetComponents<AudioSource>()[0];
        Assert.True(music.isPlaying && music.loop);
        Assert.Contains(music.clip.name, new[] { "Sounds/" + GAMESTATE.MUSIC_MENU1, "Sounds/" + GAMESTATE.MUSIC_MENU2 });
        // The first run is expected to store DayNew as one less than today's day of year, read
        // from TimeFromToGoogle rather than DateTime.Now.
        Assert.Equal(TimeFromToGoogle.Instance.Now().DayOfYear - 1, PlayerPrefs.GetInt("DayNew"));
    }

    /// <summary>
    /// A returning player at level 5 whose last recorded day is yesterday in the current year.
    /// dayReturn is the streak count the new day should raise by one.
    /// </summary>
    static void PlayedYesterday(int dayReturn)
    {
        DateTime now = DateTime.Now;
        DecodeData.Set(GAMESTATE.LEVEL, 5);
        PlayerPrefs.SetInt("ResetTimeFukUser2702", 1);
        PlayerPrefs.SetInt("DayNew", now.DayOfYear - 1);
        PlayerPrefs.SetInt("YearNew", now.Year);
        PlayerPrefs.SetInt("DayReturn", dayReturn);
        PlayerPrefs.SetInt("DayTotalPlay", 2);
        // Quest 1 is marked claimed so a test can see whether the claim flag is cleared on the new
        // day.
        PlayerPrefs.SetInt("IsNewDailyQuest1", 1);
        PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 1, 1);
    }

    [Fact]
    public void ANewDayCountsTheReturnAndRollsTheDailyQuests()
    {
        PlayedYesterday(3);
        string log = StartHome();
        Assert.DoesNotContain("Exception", log);
        // The streak of 3 set by PlayedYesterday should become 4, and the daily gift popup should
        // open.
        Assert.Equal(4, UIDailyGiftNew.Instance.dayReturn);
        Assert.True(UIDailyGiftNew.Instance.gameObject.activeSelf);
        // DayNew moves to today, and ActiveDay is expected to start again at 1.
        Assert.Equal((DateTime.Now.DayOfYear, 4, 1), (PlayerPrefs.GetInt("DayNew"), PlayerPrefs.GetInt("DayReturn"), PlayerPrefs.GetInt("ActiveDay")));
        // The claim flag set by PlayedYesterday is cleared when the quests roll over.
        Assert.Equal(0, PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 1));
        // Rolled quest ids must fall in their ranges: campaign 1 to 7, social 34 to 44. The PvP
        // quest id is stored under PREF_ITEM_QUEST_ID + 4.
        Assert.InRange(DailyQuestManager.campain_Quest, 1, 7);
        Assert.InRange(DailyQuestManager.social_Quest, 34, 44);
        Assert.Equal(DailyQuestManager.pvp_Quest, PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 4));
    }

    [Fact]
    public void EachNewDayCountsADayPlayedAndRollsTheQuestsByIt()
    {
        PlayedYesterday(3);
        // Days played start at 0 here, so two new-day launches give 0 to 1 to 2.
        PlayerPrefs.SetInt("DayTotalPlay", 0);
        string log = StartHome();
        // Putting DayNew back to yesterday makes the second launch a new day as well.
        PlayerPrefs.SetInt("DayNew", DateTime.Now.DayOfYear - 1);
        log += StartHome();
        Assert.Equal(2, PlayerPrefs.GetInt("DayTotalPlay"));
        // Both launches should log "Renew" and neither should log "Default".
        Assert.Equal((2, 0), (log.Split('\n').Count(l => l.Trim() == "Renew"), log.Split('\n').Count(l => l.Trim() == "Default")));
    }

    [Fact]
    public void TheSameDayKeepsTheQuestsAndShowsTheBadgeOfAClaimableOne()
    {
        PlayedYesterday(3);
        // DayNew is already today, so this launch is the same day as the stored one.
        PlayerPrefs.SetInt("DayNew", DateTime.Now.DayOfYear);
        // Campaign quest id 5 is stored and must still be 5 after the launch, with the streak left
        // at 3 and no gift popup.
        PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 1, 5);
        StartHome();
        Assert.Equal((5, 3), (DailyQuestManager.campain_Quest, PlayerPrefs.GetInt("DayReturn")));
        Assert.False(UIDailyGiftNew.Instance.gameObject.activeSelf);
        Assert.True(Home.notiQuest.activeSelf);
    }

    [Fact]
    public void TheGiftOfTheDayIsClaimedOnce()
    {
        // A streak of 6 becomes 7 on the new day, and that day's gift is expected to read "Crystal
        // x10".
        PlayedYesterday(6);
        StartHome();
        Assert.Equal("Crystal x10", UIDailyGiftNew.Instance.txtGift.text);
        Commands.Run("click BtnClaimGift");
        Assert.Equal(10, DecodeData.Get(GAMESTATE.CRYSTAl));
        // Showing day 7 again and claiming a second time must leave the crystals at 10 and close
        // the popup.
        Commands.Run("UIDailyGiftNew.Show 7");
        Commands.Run("click BtnClaimGift");
        Assert.Equal(10, DecodeData.Get(GAMESTATE.CRYSTAl));
        Assert.False(UIDailyGiftNew.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void ARecommendationLeadsToItsMode()
    {
        PlayedYesterday(3);
        DecodeData.Set(GAMESTATE.LEVEL, 20);
        PlayerPrefs.SetInt(GAMESTATE.FIRST_PLAY_PVP, 1);
        PlayerPrefs.SetString("currentID", "100000000000007");
        // Home is loaded twice. After the second load the recommendation is expected to be Clan,
        // and its button should lead to the Clan scene.
        StartHome();
        StartHome();
        Assert.Equal(TypeRecommendPlay.Clan, UIRecommendPlay.Instance.typeRecommend);
        Commands.Run("click BtnGoRecommend");
        EngineHost.Run(0.5f);
        Assert.Equal("Clan", Scene);
    }

    [Fact]
    public void ANameForTheClanGoesOnToTheSignIn()
    {
        // Level 20 is the level at which the Clan button no longer shows the "Pass 20 campaign
        // levels first" notice.
        DecodeData.Set(GAMESTATE.LEVEL, 20);
        StartHome();
        Commands.Run("click BtnClan");
        // The typed name must reach both the NameUser pref and GAMESTATE.name before the sign-in
        // popup opens.
        Commands.Run("type InputName Ace");
        Commands.Run("click BtnOkName");
        Assert.Equal(("Ace", "Ace"), (PlayerPrefs.GetString("NameUser"), GAMESTATE.name));
        Assert.True(PopupLoginFB.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void HomeButtonsOpenTheirScenes()
    {
        DecodeData.Set(GAMESTATE.LEVEL, 8);
        // Each pair is a button and the scene it must load. Home is loaded again on each pass
        // because the click leaves it.
        foreach (var (button, scene) in new[] { ("BtnSingleplayer", "ChoseLevel"), ("BtnUpgrade", "Upgrade"), ("BtnDailyTask", "DailyTask"), ("BtnVip", "Vip"), ("BtnCard", "Card") })
        {
            StartHome();
            Commands.Run("click " + button);
            Assert.Equal(scene, Scene);
        }
    }

    [Fact]
    public void ClanBelowLevel20IsNotOpenYetAndSpinOpensItsPopup()
    {
        // Level 12 is below the Clan threshold of 20, so a notice is shown and the scene stays
        // Home.
        DecodeData.Set(GAMESTATE.LEVEL, 12);
        StartHome();
        Commands.Run("click BtnClan");
        Assert.Equal("Pass 20 campaign levels first", DialogConfirm.Instance.textContent.text);
        Assert.Equal("Home", Scene);
        Commands.Run("click BtnSpin");
        Assert.True(SpinController.Instance.gameObject.activeSelf);
        // The avatar frame is expected to be hidden while the spin popup is open.
        Assert.False(Home.avatarFrame.activeSelf);
    }

    [Fact]
    public void MultiplayerChecksTheConnectionThenOpensThePvPMenu()
    {
        StartServer();
        StartHome();
        // With no reachability the click must keep Home and show the connection message. Once a
        // network is reported, the same click loads EndLessChose and initializes the PvP random
        // mode controller.
        EngineHost.InternetReachability = NetworkReachability.NotReachable;
        Commands.Run("click BtnMultiplayer");
        EngineHost.Run(0.2f);
        Assert.Equal(("Home", "Please check your internet connection"), (Scene, DialogConfirm.Instance.textContent.text));
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Commands.Run("click BtnMultiplayer");
        EngineHost.Run(0.2f);
        Assert.Equal("EndLessChose", Scene);
        Assert.True(TSingleton<PVPRandomModeController>.Instance.IsInitialize);
    }

    [Fact]
    public void LeaderboardFetchesTheTopListFromTheServer()
    {
        GameServer.Server server = StartServer();
        using (var http = new HttpClient())
        {
            // One user is posted with the player's own country code, so the same single entry
            // "Ace" should appear in both the global list and the country list.
            string body = "{\"countryCode\":\"" + FlagManager.Instance.GetMyContryCode() + "\",\"user\":{\"k\":\"p1\",\"n\":\"Ace\",\"c\":40}}";
            // .Result blocks until the server has answered, so the entry exists before Home loads.
            http.PostAsync(server.Url + "/UpdateLeaderBoardUser", new StringContent(body, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
        }
        StartHome();
        Commands.Run("click BtnLeader");
        EngineHost.Run(0.3f);
        Assert.Equal("NewLeaderBoard", Scene);
        Assert.Equal(new[] { "Ace" }, TestQueryLeaderboard.listUserGlobal.Select(u => u.n));
        Assert.Equal(new[] { "Ace" }, TestQueryLeaderboardCountry.listUserCountry.Select(u => u.n));
    }

    [Fact]
    public void ItemsAndVipLevelLastAcrossARestart()
    {
        // 60 VIP points are expected to give VIP level 6, both in ItemManager.vip and in the
        // stored VIP value.
        DecodeData.Set(GAMESTATE.VIP_POINT, 60);
        StartHome();
        ItemManager.Instance.AddNormalChest(2, CollectChest.DailyQuest);
        ItemManager.Instance.AddEpicChest(1);
        ItemManager.Instance.SetTicketMiniship(5);
        // Save writes the prefs out before Reset clears the engine, and the scenes are registered
        // again so Home can load after the reset.
        PlayerPrefs.Save();
        EngineHost.Reset();
        Scenes.Register();
        StartHome();
        Assert.Equal((2, 1, 5), (ItemManager.Instance.GetNormalChest(), ItemManager.Instance.GetEpicChest(), ItemManager.Instance.GetTicketMiniship()));
        Assert.Equal((6, 6), (ItemManager.vip, DecodeData.Get(GAMESTATE.VIP)));
    }
}
