/*
 * Switches between the daily task and achievement panels, sets the tab sprites, and keeps the two
 * badges current. UIDailyQuest calls CheckNotiDailyQuest again after each claim.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIQuest : MonoBehaviour {
    public static UIQuest instance;
    public Button btnDailyTask, btnAchievement;
    public Sprite sprEnable, sprDisable;

    public GameObject panelDailyTask, panelAchievement;

    public GameObject notiDailyQuest, notiAchievement;

    public void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start () {
        btnDailyTask.onClick.AddListener(ClickDailyTask);
        btnAchievement.onClick.AddListener(ClickAchievement);
        CheckNotiAchievement();
        CheckNotiDailyQuest();
    }
	
    void ClickDailyTask()
    {
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        panelDailyTask.SetActive(true);
        panelAchievement.SetActive(false);
        btnDailyTask.GetComponent<Image>().sprite = sprEnable;
        btnAchievement.GetComponent<Image>().sprite = sprDisable;
    }

    void ClickAchievement()
    {
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        panelDailyTask.SetActive(false);
        panelAchievement.SetActive(true);
        btnAchievement.GetComponent<Image>().sprite = sprEnable;
        btnDailyTask.GetComponent<Image>().sprite = sprDisable;
    }

    public void CheckNotiDailyQuest()
    {
        if (DailyQuestManager.GetNotifiCation())
        {
            notiDailyQuest.SetActive(true);
        }
        else
            notiDailyQuest.SetActive(false);
    }

    /// <summary>
    /// Turns the badge on if any achievement has a tier ready to claim. Data comes in blocks of six
    /// entries per achievement, and the star pref under the block's first id counts the tiers
    /// already claimed.
    /// </summary>
    public void CheckNotiAchievement()
    {
        object[] max_achive = Singleton<AchivermentManager>.Instance.GetNumMax().ToArray();
        int[] dataPerform = Singleton<AchivermentManager>.Instance.DataPerform();
        object[] idAchive = Singleton<AchivermentManager>.Instance.GetIds().ToArray();
        notiAchievement.SetActive(false);
        for (int i = 0; i < SyncDataUtil.MAX_ACHIVEMENT; i++)
        {
            int star = PlayerPrefs.GetInt(idAchive[i * 6].ToString(), 0);
            // Six stars means every tier is claimed, so nothing is left to check.
            if (star >= 6)
                continue;
            // Threshold of the next tier; achievement 2 with 1 star reads max_achive[13].
            int max = Convert.ToInt32(max_achive[i * 6 + star]);
            bool can_achieved = false;
            if (dataPerform[i] >= max)
                can_achieved = true;
            else if (dataPerform[i] <= -1)
            {
                int star_Boss_current = PlayerPrefs.GetInt("StarBoss" + (max * 4), 0);
                if (star_Boss_current >= (dataPerform[i] * -1))
                {
                    can_achieved = true;
                }
            }
            if (can_achieved)
            {
                notiAchievement.SetActive(true);
                // One claimable achievement is enough, so the scan stops.
                break;
            }
            else
                notiAchievement.SetActive(false);
        }
    }
}
