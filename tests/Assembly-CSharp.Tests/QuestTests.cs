/*
 * Plays Home's daily task screen: daily quests rolled per category, quest progress and claiming,
 * milestone chests, daily gold tiers, and weekly quest progress text. OpenQuests writes today's
 * day prefs before loading Home and opening the screen. Results are read from DecodeData,
 * PlayerPrefs and DailyQuestManager statics. Claim reads a quest's claim state, which the tests
 * show moving from 0 (unfinished) to 1 (claimable) to 2 (claimed).
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class QuestTests : SceneTest
{
    static int Claim(int n) => PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + n);

    // Today's quests as Home leaves them on the first day played: one default quest of each category.
    static void OpenQuests(int level = 5)
    {
        DecodeData.Set(GAMESTATE.LEVEL, level);
        PlayerPrefs.SetInt("ResetTimeFukUser2702", 1);
        PlayerPrefs.SetInt("DayNew", DateTime.Now.DayOfYear);
        PlayerPrefs.SetInt("DayReturn", 1);
        PlayerPrefs.SetInt("YearNew", DateTime.Now.Year);
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.2f);
        Commands.Run("click BtnDailyTask");
        EngineHost.Run(0.2f);
    }

    [Fact]
    public void ANewDayRollsOneQuestPerCategoryAndTheSameDayRestoresThem()
    {
        OpenQuests();
        // DayTotalPlay 4 with IsNewDailyQuest1 at 0 makes ActiveDailyQuest roll new quests. It
        // clears old progress and claim state, so quest 3's values of 7 and 2 both return to 0.
        PlayerPrefs.SetInt("DayTotalPlay", 4);
        PlayerPrefs.SetInt("IsNewDailyQuest1", 0);
        PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 3, 7);
        PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 3, 2);
        DailyQuestManager.instance.ActiveDailyQuest();
        DailyQuestManager.SavePrefCurrent();
        int[] rolled = { DailyQuestManager.campain_Quest, DailyQuestManager.boss_Quest, DailyQuestManager.endless_Quest,
            DailyQuestManager.pvp_Quest, DailyQuestManager.other_Quest, DailyQuestManager.social_Quest };
        // Each category draws from its own id range: campaign 1–7, boss 8–14, endless 15–20, PvP
        // 21–27, other 28–33, social 34–44.
        int[][] ranges = { new[] { 1, 7 }, new[] { 8, 14 }, new[] { 15, 20 }, new[] { 21, 27 }, new[] { 28, 33 }, new[] { 34, 44 } };
        Assert.All(Enumerable.Range(0, 6), i => Assert.InRange(rolled[i], ranges[i][0], ranges[i][1]));
        Assert.Equal((0, 0), (PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 3), Claim(3)));

        // After SavePrefCurrent, a second ActiveDailyQuest on the same day restores the saved
        // campaign quest even though the static was cleared.
        DailyQuestManager.campain_Quest = 0;
        DailyQuestManager.instance.ActiveDailyQuest();
        Assert.Equal(rolled[0], DailyQuestManager.campain_Quest);
    }

    [Fact]
    public void ProgressCountsOnlyForTheActiveQuestAndShowsTheBadgeAtItsRequirement()
    {
        OpenQuests();
        UIQuest quests = UIQuest.instance;
        // Progress counts only when the achievement matches the active quest, so SURVIVAL for
        // campaign and 13 for boss add nothing. VICTORY adds 2, and one more reaches the
        // requirement of 3, giving claim state 1 and the badge.
        DailyQuestManager.UpdateData(2, TypeDailyQuest.CAMPAIN, AchivermentType.SURVIVAL);
        DailyQuestManager.UpdateData(5, TypeDailyQuest.BOSS, 13);
        Assert.Equal((0, 0), (DailyQuestManager.campain_Value, DailyQuestManager.boss_Value));
        DailyQuestManager.UpdateData(2, TypeDailyQuest.CAMPAIN, AchivermentType.VICTORY);
        Assert.Equal((2, 0), (DailyQuestManager.campain_Value, Claim(1)));
        DailyQuestManager.UpdateData(1, TypeDailyQuest.CAMPAIN, AchivermentType.VICTORY);
        Assert.Equal(1, Claim(1));
        quests.CheckNotiDailyQuest();
        Assert.True(quests.notiDailyQuest.activeSelf);
    }

    [Fact]
    public void ClaimingAQuestPaysOnceAndAnUnfinishedOneGoesToItsScene()
    {
        GameServer.Server server = StartServer();
        GAMESTATE.user_id = "player-1";
        OpenQuests();
        DailyQuestManager.UpdateData(3, TypeDailyQuest.CAMPAIN, AchivermentType.VICTORY);
        UIDailyQuest.instance.LoadDataToUI();
        Commands.Run("click BtnClaim1");
        EngineHost.Run(0.1f);
        // Claiming pays 500 gold and records 100 clan points for player-1 on the server, sets
        // state 2 and disables the button. A second click pays nothing.
        Assert.Equal((500, 2, 100), (DecodeData.Get(GAMESTATE.GOLD), Claim(1), server.ClanPoints.TotalOf("player-1")));
        Assert.False(UIDailyQuest.instance.listQuest[0].btnClaim.interactable);
        Commands.Run("click BtnClaim1");
        Assert.Equal(500, DecodeData.Get(GAMESTATE.GOLD));

        // Its link goes to the level choice, which goes on to the boss menu.
        Commands.Run("click BtnClaim2");
        EngineHost.Run(0.1f);
        Assert.Equal(("BossCampaign", false), (SceneManager.GetActiveScene().name, DailyQuestManager.isGoBoss));
        // user_id is static, so it is cleared to keep later tests from acting as player-1.
        GAMESTATE.user_id = string.Empty;
    }

    [Fact]
    public void MilestoneChestsPayOnceWhenEnoughQuestsAreDone()
    {
        OpenQuests();
        Commands.Run("click BtnClaimStep1");
        // Before any quest is claimed, the step-1 chest pays nothing.
        Assert.Equal(0, DecodeData.Get(GAMESTATE.GOLD));
        // With three quests at state 2, steps 1, 3 and 5 together pay 2000 gold and 1 crystal. The
        // repeated step 1 click pays only once.
        for (int n = 1; n <= 3; n++) PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + n, 2);
        UIDailyQuest.instance.LoadDataToUI();
        Commands.Run("click BtnClaimStep1");
        Commands.Run("click BtnClaimStep1");
        Commands.Run("click BtnClaimStep3");
        Commands.Run("click BtnClaimStep5");
        Assert.Equal((2000, 1), (DecodeData.Get(GAMESTATE.GOLD), DecodeData.Get(GAMESTATE.CRYSTAl)));
        Assert.Equal("Gold x1500\nCrystal x1", UIRewardAll.instance.txtReward.text);
    }

    [Fact]
    public void DailyTasksShowTheGoldMadePerModeAndPayEachTierOnce()
    {
        // Boss gold of 1500 is held at 1000, so the total is 800 + 1000 + 300 = 2100.
        DailyTaskManager.UpdateData(800, 0, 1500, 300);
        Assert.Equal((800, 1000, 300, 2100), (DailyTaskManager.goldCampaign, DailyTaskManager.goldBoss, DailyTaskManager.goldPVP, DailyTaskManager.GetAllGoldMake()));
        OpenQuests();
        DailyTaskView tasks = UnityEngine.Object.FindObjectOfType<DailyTaskView>();
        // The bars read 800 / 1000 = 0.8 for campaign, 1 for boss, and 2100 / 4000 = 0.525
        // overall.
        Assert.Equal((0.8f, 1f, 0.525f), (tasks.viewCampaign.fillAmount, tasks.viewBoss.fillAmount, tasks.viewAllCollection.fillAmount));
        // The 2000 tier pays 1000 once, and the second click adds nothing. The 3000 tier pays
        // nothing with 2100 made, so the made count is 1.
        Commands.Run("click Btn2000");
        Commands.Run("click Btn2000");
        Commands.Run("click Btn3000");
        Assert.Equal((1000, 1), (DecodeData.Get(GAMESTATE.GOLD), DailyTaskManager.coutMake));

        // Moving Day to yesterday resets the day's gold and the ClickTwo claim on the next read.
        PlayerPrefs.SetInt("Day", DateTime.Now.DayOfYear - 1);
        Assert.Equal((0, 0), (DailyTaskManager.GetAllGoldMake(), PlayerPrefs.GetInt("ClickTwo")));
    }

    [Fact]
    public void WeeklyQuestProgressShowsItemsOverTheTarget()
    {
        DecodeData.Set(GAMESTATE.LEVEL, 5);
        UIQuestProgress progress = null;
        // Builds a minimal scene with only the two managers and a progress view with ten sprites.
        Load(() =>
        {
            new GameObject("ItemManager").AddComponent<ItemManager>();
            new GameObject("WeekyQuestManager").AddComponent<WeekyQuestManager>();
            progress = new GameObject("UIQuestProgress").AddComponent<UIQuestProgress>();
            progress.imgQuest = new GameObject("Image").AddComponent<Image>();
            progress.txtProgress = new GameObject("Text").AddComponent<Text>();
            progress.listSprQuest = Enumerable.Range(0, 10).Select(_ => new Sprite()).ToList();
        });
        EngineHost.Run(0.1f);
        Assert.Equal("0/10", progress.txtProgress.text);
        ItemManager.Instance.SetItemWeekyQuest(4);
        progress.UpdateText();
        Assert.Equal("4/10", progress.txtProgress.text);
        ItemManager.Instance.SetItemWeekyQuest(20);
        progress.UpdateText();
        // Items over the target are capped in the text: 4 shows 4/10, and 20 shows 10/10.
        Assert.Equal("10/10", progress.txtProgress.text);
    }
}
