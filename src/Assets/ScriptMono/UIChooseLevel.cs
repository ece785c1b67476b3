using System;
using Localization;
using UnityEngine;
using UnityEngine.UI;

// The level-choice screen. On opening, a first win of the reached level (its PASS_CAMPAIGN) raises the reached level to
// the next one; the flags set before loading it go on to the boss menu or endless. A level up to the reached one is
// picked (GameManager.levelScene) for StartGame to play.
// The weekly quest: its banner shows once weekly quests are open (level 4), with the time left
// before the week's quest items drop; the time is empty once they drop (OnlyBossTypeManager then plays with the quest on).
public class UIChooseLevel : MonoBehaviour
{
	public static UIChooseLevel instance;

	public GameObject questObject;

	public Text txtTimeQuest;

	public Button[] btnLevel;

	public GameObject[] lockLevel;

	public Text txtLevel;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		if (DailyQuestManager.isGoBoss || ItemManager.isBackBoss)
		{
			DailyQuestManager.isGoBoss = false;
			ItemManager.isBackBoss = false;
			WaitScene.Instance.LoadScene("BossCampaign");
			return;
		}
		if (DailyQuestManager.isGoEndless)
		{
			DailyQuestManager.isGoEndless = false;
			WaitScene.Instance.LoadScene("EndLessChose");
			return;
		}
		int reached = DecodeData.Get(GAMESTATE.LEVEL, 1);
		if ((ItemManager.isPassCampaign || DecodeData.Get(GAMESTATE.PASS_CAMPAIGN + reached, 0) > 0) && reached < SyncDataUtil.MAX_LEVEL)
		{
			reached++;
			DecodeData.Set(GAMESTATE.LEVEL, reached);
			GameManager.levelScene = reached;
		}
		ItemManager.isPassCampaign = false;
		if (GameManager.levelScene < 1 || GameManager.levelScene > reached)
		{
			GameManager.levelScene = reached;
		}
		for (int i = 0; i < btnLevel.Length; i++)
		{
			int level = i + 1;
			btnLevel[i].onClick.AddListener(() => ChooseLevel(level));
			lockLevel[i].SetActive(level > reached);
		}
		ShowLevel();
	}

	public void ChooseLevel(int level)
	{
		SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
		if (level > DecodeData.Get(GAMESTATE.LEVEL, 1))
		{
			DialogConfirm.Instance.Show(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_pass_x_lv_campaign_first, level - 1));
			return;
		}
		GameManager.levelScene = level;
		ShowLevel();
	}

	private void ShowLevel()
	{
		txtLevel.text = "Lv " + GameManager.levelScene;
	}

	private void Update()
	{
		bool open = DecodeData.Get(GAMESTATE.LEVEL, 1) >= 4;
		if (questObject.activeSelf != open)
		{
			questObject.SetActive(open);
		}
		if (!open)
		{
			return;
		}
		DateTime now = Singleton<TimeFromToGoogle>.Instance.Now();
		TimeSpan left = Singleton<ItemManager>.Instance.ReadTimestamp("CountDownWeekyQuest", now) - now;
		txtTimeQuest.text = left.TotalSeconds > 0.0 ? string.Format("{0:D2}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds) : string.Empty;
	}
}
