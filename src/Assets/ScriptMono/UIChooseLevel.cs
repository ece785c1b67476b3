using System;
using UnityEngine;
using UnityEngine.UI;

// The level-choice screen's weekly quest: its banner shows once weekly quests are open (level 4), with the time left
// before the week's quest items drop; the time is empty once they drop (OnlyBossTypeManager then plays with the quest on).
public class UIChooseLevel : MonoBehaviour
{
	public static UIChooseLevel instance;

	public GameObject questObject;

	public Text txtTimeQuest;

	private void Awake()
	{
		instance = this;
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
