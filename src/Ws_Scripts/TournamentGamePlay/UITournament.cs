/*
 * The screen subscribes to the handler's state change and its three countdown events in Start
 * before calling Init, so an answer that comes during Init still reaches it, and unsubscribes in
 * OnDestroy. ShowState keeps the last reported state and tour info in fields that ClickPlay reads
 * later, so Play acts on whatever the handler last reported. Both the tournament ranking and the
 * all-time top are filled by ShowRanking. Claim pays from the handler's reward figures, then calls
 * handler.Claim.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The tournament screen ("Tournament"). When it opens it starts the tournament (TournamentHandler.Init) for the player (the id
// their sign-in keeps, their name and league) and shows what comes back: the tournament's state (a panel each) and its
// countdown, its players, prize pool, entry fee and ranking. Play joins the tournament being played, from the level it needs,
// signed in and paying the fee, and starts a run ("LoadingTournament"); Claim pays a ranked player's reward once the tournament
// gives out its rewards; Top shows the all-time ranking.
public class UITournament : MonoBehaviour
{
    public GameObject[] statePanels;
    public Text txtCountDown;
    public Text txtPlayers;
    public Text txtRewards;
    public Text txtFee;
    public Text txtMyRank;
    public BaseRankItem[] rankItems;
    public Button btnPlay;
    public Button btnClaim;
    public GameObject loginPopup;
    public GameObject topPanel;
    public BaseRankItem[] topItems;
    public Text txtTopRank;

    private TournamentHandler handler;
    /// <summary>
    /// Starts as Ended, so until the handler reports, ClickPlay goes no further than the sign-in
    /// checks.
    /// </summary>
    private EventState state = EventState.Ended;
    private UITourInfo tourInfo;

    void Start()
    {
        handler = TSingleton<TournamentHandler>.Instance;
        handler.OnTournamentStateChange += OnTournamentStateChange;
        handler.onStartTimeTickEvent += OnTimeTick;
        handler.onRewardTimeTickEvent += OnTimeTick;
        handler.onEndTimeTickEvent += OnTimeTick;
        // Shows the Ended panel with no tour info: the countdown is cleared and Claim is hidden
        // until the handler reports a state.
        ShowState(EventState.Ended, null);
        InitTournament();
    }

    private void InitTournament()
    {
        GAMESTATE.user_id = PlayerPrefs.GetString("currentID", string.Empty);
        GAMESTATE.name = PlayerPrefs.GetString("NameUser", string.Empty);
        // The stored sign-in id is passed as both of Init's first two arguments; without a sign-in
        // both are empty strings.
        handler.Init(GAMESTATE.user_id, GAMESTATE.user_id, GAMESTATE.name, (LeagueType)ItemManager.tournamentLeague);
    }

    void OnDestroy()
    {
        // handler is set only in Start, so it is null only if Start never ran.
        if (handler != null)
        {
            handler.OnTournamentStateChange -= OnTournamentStateChange;
            handler.onStartTimeTickEvent -= OnTimeTick;
            handler.onRewardTimeTickEvent -= OnTimeTick;
            handler.onEndTimeTickEvent -= OnTimeTick;
        }
    }

    private void OnTournamentStateChange(EventState state, UITourInfo tourInfo)
    {
        ShowState(state, tourInfo);
    }

    private void OnTimeTick(string time)
    {
        txtCountDown.text = time;
    }

    private void ShowState(EventState state, UITourInfo tourInfo)
    {
        this.state = state;
        this.tourInfo = tourInfo;
        // Panels are indexed by EventState's numeric value: only the panel at that index is shown,
        // so statePanels must follow the enum's order.
        for (int i = 0; i < statePanels.Length; i++)
        {
            statePanels[i].SetActive(i == (int)state);
        }
        if (state == EventState.Ended)
        {
            txtCountDown.text = string.Empty;
        }
        // && binds tighter than ||: Play is enabled while the tournament is ongoing with info, or
        // whenever there is no id, so a click can open the sign-in popup.
        btnPlay.interactable = state == EventState.OnGoing && tourInfo != null || NoId;
        btnClaim.gameObject.SetActive(state == EventState.OnRewarding && handler != null && handler.IsShowClaimButton());
        // Without tour info the panels and buttons still change, but the counts, fee and ranking
        // keep what they showed last.
        if (tourInfo == null)
        {
            return;
        }
        txtPlayers.text = tourInfo.players.ToString("n0");
        txtRewards.text = tourInfo.rewards.ToString("n0");
        txtFee.text = tourInfo.req.ToString("n0");
        var players = new List<UserBase>();
        if (tourInfo.playerInfos != null)
        {
            players.AddRange(tourInfo.playerInfos);
        }
        ShowRanking(rankItems, players, tourInfo.rewardInfos);
        int myTop = handler.MyTopPosition;
        txtMyRank.text = myTop > 0 ? myTop.ToString() : "--";
    }

    private void ShowRanking(BaseRankItem[] items, List<UserBase> users, List<RewardInfo> rewards)
    {
        for (int i = 0; i < items.Length; i++)
        {
            // Items past the number of users are hidden, and users past the number of items are
            // not shown; with 10 items and 3 users, items 0 to 2 show ranks 1 to 3. Each item gets
            // the reward at its own index, or null when the list is null or shorter.
            items[i].gameObject.SetActive(i < users.Count);
            if (i < users.Count)
            {
                items[i].SetData(users[i], rewards != null && i < rewards.Count ? rewards[i] : null, i + 1);
            }
        }
    }

    // Never signed in: the tournament has no id to start with.
    private bool NoId => string.IsNullOrEmpty(PlayerPrefs.GetString("currentID", string.Empty));

    public void ClickPlay()
    {
        if (NoId)
        {
            loginPopup.SetActive(true);
            return;
        }
        if (handler.AsynUserInfo == null || handler.AsynUserInfo.id != PlayerPrefs.GetString("currentID", string.Empty))
        {
            // Signed in since the screen opened: the tournament starts again for the player signed in.
            InitTournament();
            return;
        }
        // Reached only when the handler was started for the id now signed in.
        if (state != EventState.OnGoing || tourInfo == null)
        {
            return;
        }
        // The level is read from encoded data with 1 as its default; the message is given the
        // needed level minus one, so 4 for a level-5 tournament.
        if (DecodeData.Get(GAMESTATE.LEVEL, 1) < tourInfo.level)
        {
            SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue(Localization.LocalizationKey.msg_pass_x_lv_campaign_first, tourInfo.level - 1));
            return;
        }
        if (!SingletonGame<FBManager>.Instance.isLogin)
        {
            loginPopup.SetActive(true);
            return;
        }
        // Any bonus type other than Gold is charged in crystal, and the fee is taken before
        // JoinTournament and the scene load.
        if (tourInfo.bonusType == BonusType.Gold)
        {
            if (!Singleton<GoldInapp>.Instance.CheckGold(tourInfo.req))
            {
                SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue(Localization.LocalizationKey.msg_not_enough_gold));
                return;
            }
            Singleton<GoldInapp>.Instance.UpdateGold(-tourInfo.req, SpendGold.Tournament);
        }
        else
        {
            if (!Singleton<GoldInapp>.Instance.CheckCrystal(tourInfo.req))
            {
                SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue(Localization.LocalizationKey.msg_not_enough_crystal));
                return;
            }
            Singleton<GoldInapp>.Instance.UpdateCrystal(-tourInfo.req, SpendCrystal.Tournament);
        }
        handler.JoinTournament();
        Singleton<WaitScene>.Instance.LoadScene("LoadingTournament");
    }

    public void ClickClaim()
    {
        // Returns without paying anything unless the handler still allows a claim.
        if (!handler.IsShowClaimButton())
        {
            return;
        }
        if (handler.RewardBonusType == BonusType.Gold)
        {
            Singleton<GoldInapp>.Instance.UpdateGold(handler.MyClaimReward, CollectGold.Tournament);
        }
        else
        {
            Singleton<GoldInapp>.Instance.UpdateCrystal(handler.MyClaimReward, CollectCrystal.Tournament);
        }
        // Besides the gold or crystal share, the rank's extra prize is paid by type: that many
        // normal or epic chests, or that much more crystal; any other type adds nothing.
        int chests = handler.MyClaimRewardChess;
        switch (handler.MyClaimRewardChessType)
        {
            case RewardType.NormalChess:
                Singleton<ItemManager>.Instance.AddNormalChest(chests);
                break;
            case RewardType.EpicChess:
                Singleton<ItemManager>.Instance.AddEpicChest(chests);
                break;
            case RewardType.Crystal:
                Singleton<GoldInapp>.Instance.UpdateCrystal(chests, CollectCrystal.Tournament);
                break;
        }
        // The button is hidden right after the claim and shown again only by a later ShowState
        // that finds a claim allowed.
        handler.Claim();
        btnClaim.gameObject.SetActive(false);
    }

    public void ClickTop()
    {
        topPanel.SetActive(true);
        handler.ReadTopAllTournamentUser(ShowTop, true);
    }

    private void ShowTop(List<TopPlayerInfo> topPlayers, string rank)
    {
        // The all-time top is shown with no rewards, so every item is set with a null reward.
        ShowRanking(topItems, new List<UserBase>(topPlayers), null);
        txtTopRank.text = string.IsNullOrEmpty(rank) ? "--" : rank;
    }

    public void ClickBack()
    {
        Singleton<WaitScene>.Instance.LoadScene("Home");
    }
}
