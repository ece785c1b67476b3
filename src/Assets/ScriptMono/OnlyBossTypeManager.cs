/*
 * Drives the boss-mode selection screen. Next and back buttons page through bossListView, sliding
 * the new boss in and hiding the old one. The easy, medium and hard buttons check unlock rules
 * before loading the boss scene. Some slots of bossListView start out null and are filled from
 * asset bundles: when the target slot is empty, ChangeBossView asks MGLoadBundle for its bundle,
 * AssignBundledPrefabs instantiates the preview prefab into those slots, and then ChangeBossView
 * runs again. The checkClick flag locks paging until a slide, a start or a bundle prompt releases
 * it.
 */
using System;
using DG.Tweening;
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class OnlyBossTypeManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the most recently awakened manager is the one other code reaches.
	/// </summary>
	public static OnlyBossTypeManager instance;

	public UIRewardBoss uiRewardBoss;

	public Text txtLevelBoss;

	public GameObject[] stars;

	public Button next;

	public Button back;

	public CheckBoss[] bossListView;

	public Text[] txtCurrentCrystal;

	public int indexBossView;

	/// <summary>
	/// Paging lock: while it is true, ChangeBossView returns at once; it is cleared on start, when
	/// the outgoing boss finishes its tween, and before a bundle prompt.
	/// </summary>
	private bool checkClick;

	private void Awake()
	{
		OnlyBossTypeManager.instance = this;
	}

	private void Start()
	{
		this.next.onClick.AddListener(this.HandleEventManagerOnClickNext);
		this.back.onClick.AddListener(this.HandleEventManagerOnClickBack);
		// Change 0 with isStart true hides every loaded boss and picks the starting index from
		// lvBossSee.
		this.ChangeBossView(0, true, true);
	}

	public void ChangeBossView(int change, bool isNext = true, bool isStart = false)
	{
		if (this.checkClick)
		{
			return;
		}
		this.checkClick = true;
		if (isStart)
		{
			for (int i = 0; i < this.bossListView.Length; i++)
			{
				if (this.bossListView[i] != null)
				{
					this.bossListView[i].gameObject.SetActive(false);
				}
			}
			// lvBossSee 12 gives index 2, the third boss; values below 8 give 0. Slot i stands for
			// boss level 4 × (i + 1), as UpdateStar also assumes.
			this.indexBossView = ItemManager.lvBossSee / 4 - 1;
			if (this.indexBossView < 0)
			{
				this.indexBossView = 0;
			}
		}
		int bundleIndexByBoss = MGLoadBundle.GetBundleIndexByBoss(this.indexBossView + change);
		Debug.Log(string.Concat(new object[]
		{
			"Calc bundleIndex: ",
			bundleIndexByBoss,
			"; bossIndex: ",
			this.indexBossView + change
		}));
		// An empty slot that belongs to a bundle releases the lock and leaves the index unchanged.
		// If ShowPopUpQuestion returns false, the prefabs load right away; its callback loads them
		// on success and falls back on failure. Either way the move is finished later by a new
		// ChangeBossView call with the same change.
		if (bundleIndexByBoss > -1 && this.bossListView[this.indexBossView + change] == null)
		{
			this.checkClick = false;
			if (!MGLoadBundle.instance.ShowPopUpQuestion(delegate(bool success)
			{
				if (success)
				{
					this.AssignBundledPrefabs(change, bundleIndexByBoss);
				}
				else
				{
					this.FallbackToSafeIndex();
				}
			}, "pack" + bundleIndexByBoss))
			{
				this.AssignBundledPrefabs(change, bundleIndexByBoss);
			}
			return;
		}
		// The label shows the 1-based index, the index is clamped to the last slot, and the back
		// or next button is hidden at each end.
		this.indexBossView += change;
		this.txtLevelBoss.text = (this.indexBossView + 1).ToString();
		if (this.indexBossView > this.bossListView.Length - 1)
		{
			this.indexBossView = this.bossListView.Length - 1;
		}
		this.back.gameObject.SetActive(true);
		this.next.gameObject.SetActive(true);
		if (this.indexBossView == 0)
		{
			this.back.gameObject.SetActive(false);
		}
		if (this.indexBossView == this.bossListView.Length - 1)
		{
			this.next.gameObject.SetActive(false);
		}
		this.UpdateListBoss(isStart, isNext);
		this.UpdateStar();
		// Each of the three drop labels reads "CrystalDrop" + drop number + boss level, for
		// example "CrystalDrop28" for drop 2 of boss level 8, shown over maxValueCr for the
		// current index.
		for (int j = 0; j < 3; j++)
		{
			Debug.Log("Max Crystal" + SyncDataUtil.maxValueCr[this.indexBossView]);
			this.txtCurrentCrystal[j].text = PlayerPrefs.GetInt("CrystalDrop" + (j + 1) + string.Empty + this.bossListView[this.indexBossView].lvBoss, 0) + "/" + SyncDataUtil.maxValueCr[this.indexBossView];
		}
	}

	private void UpdateListBoss(bool isStart, bool isNext)
	{
		// Start places the boss at x = 0 and unlocks at once. Next starts it at x = 4 and slides
		// it to 0 over 0.5 s, while back mirrors this from x = -4. The outgoing neighbour gets a
		// zero-length tween whose OnComplete hides it and releases the lock.
		if (isStart)
		{
			Vector3 localPosition = this.bossListView[this.indexBossView].transform.localPosition;
			localPosition.x = 0f;
			this.bossListView[this.indexBossView].transform.localPosition = localPosition;
			this.bossListView[this.indexBossView].gameObject.SetActive(true);
			this.checkClick = false;
		}
		else if (isNext)
		{
			Vector3 localPosition = this.bossListView[this.indexBossView].transform.localPosition;
			localPosition.x = 4f;
			this.bossListView[this.indexBossView].transform.localPosition = localPosition;
			this.bossListView[this.indexBossView].gameObject.SetActive(true);
			this.bossListView[this.indexBossView].transform.DOLocalMoveX(0f, 0.5f, false);
			this.bossListView[this.indexBossView - 1].transform.DOLocalMoveX(0f, 0f, false).OnComplete(this.EndMoveBoss);
		}
		else
		{
			Vector3 localPosition = this.bossListView[this.indexBossView].transform.localPosition;
			localPosition.x = -4f;
			this.bossListView[this.indexBossView].transform.localPosition = localPosition;
			this.bossListView[this.indexBossView].gameObject.SetActive(true);
			this.bossListView[this.indexBossView].transform.DOLocalMoveX(0f, 0.5f, false);
			this.bossListView[this.indexBossView + 1].transform.DOLocalMoveX(0f, 0f, false).OnComplete(this.EndMoveBoss2);
		}
	}

	private void EndMoveBoss()
	{
		// Hides the slot just before the current index; the lock keeps the index from moving
		// before this runs. EndMoveBoss2 does the same for the slot after it.
		this.bossListView[this.indexBossView - 1].gameObject.SetActive(false);
		this.checkClick = false;
	}

	private void EndMoveBoss2()
	{
		this.bossListView[this.indexBossView + 1].gameObject.SetActive(false);
		this.checkClick = false;
	}

	private void UpdateStar()
	{
		// Star i is lit when the stored star count for level 4 × (index + 1) is greater than i;
		// the chest check below runs on every pass of this loop.
		for (int i = 0; i < 3; i++)
		{
			this.stars[i].SetActive(false);
			int bossLevel = 4 * (this.indexBossView + 1);
			string key = "StarBoss" + bossLevel;
			int starCount = PlayerPrefs.GetInt(key, 0);
			if (starCount > i)
			{
				this.stars[i].SetActive(true);
			}
			int chestIndex = this.indexBossView;
			// Chest keys map levels 76 to 120 to index − 1 and level 72 to 1000; others use the
			// index. Index 18 (level 76) gives chest 17, and index 17 (level 72) gives 1000.
			if (bossLevel > 72 && bossLevel <= 120)
			{
				chestIndex--;
			}
			else if (bossLevel == 72)
			{
				chestIndex = 1000;
			}
			Debug.Log("typeLOL" + chestIndex);
			// An unclaimed chest (stored 0) shows the reward panel with the current star count; a
			// claimed one hides it.
			if (PlayerPrefs.GetInt(GAMESTATE.CLAIM_CHEST_BOSS + chestIndex, 0) == 0)
			{
				this.uiRewardBoss.objReward.SetActive(true);
				Debug.Log("indexBossView" + chestIndex);
				this.uiRewardBoss.CheckRewardBoss(chestIndex, starCount);
			}
			else
			{
				this.uiRewardBoss.objReward.SetActive(false);
			}
		}
	}

	private void HandleEventManagerOnClickNext()
	{
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
		this.ChangeBossView(1, true, false);
	}

	private void HandleEventManagerOnClickBack()
	{
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
		this.ChangeBossView(-1, false, false);
	}

	public void HandleEventManagerOnClickEasy()
	{
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
		// Each difficulty handler marks a quest as available only when the quest object is active
		// and its timer text is empty.
		if (UIChooseLevel.instance.questObject.activeInHierarchy && UIChooseLevel.instance.txtTimeQuest.text == string.Empty)
		{
			ItemManager.isQuestAvaiable = true;
		}
		else
		{
			ItemManager.isQuestAvaiable = false;
		}
		// Easy only needs lvBossSee to reach this boss's level, and it sets difficulty 1.
		if (ItemManager.lvBossSee < this.bossListView[this.indexBossView].lvBoss)
		{
			SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_boss_not_discovered), null, null, string.Empty);
		}
		else
		{
			GameManager.levelScene = this.bossListView[this.indexBossView].lvBoss;
			Debug.Log("GameManager.levelScene: " + GameManager.levelScene);
			GameManager.difficultLevelBoss = 1;
			Singleton<AnalysticManager>.Instance.BossMode(TypeBossMode.Easy, GameManager.levelScene);
			Singleton<WaitScene>.Instance.LoadScene("LoadingBoss");
		}
	}

	public void HandleEventManagerOnClickMedium()
	{
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
		if (UIChooseLevel.instance.questObject.activeInHierarchy && UIChooseLevel.instance.txtTimeQuest.text == string.Empty)
		{
			ItemManager.isQuestAvaiable = true;
		}
		else
		{
			ItemManager.isQuestAvaiable = false;
		}
		Debug.Log(string.Concat(new object[]
		{
			ItemManager.lvBoss,
			" ",
			this.bossListView[this.indexBossView].lvBoss,
			"===",
			ItemManager.lvBossSee,
			PlayerPrefs.GetInt("StarBoss" + this.bossListView[this.indexBossView].lvBoss, 0)
		}));
		// Medium also needs at least one star on this boss; hard, below, checks only for at least
		// two stars and not lvBossSee.
		if (ItemManager.lvBossSee < this.bossListView[this.indexBossView].lvBoss || PlayerPrefs.GetInt("StarBoss" + this.bossListView[this.indexBossView].lvBoss, 0) <= 0)
		{
			SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue("title_pass_campaign_defeat_boss", this.bossListView[this.indexBossView].lvBoss, null), null, null, string.Empty);
		}
		else
		{
			GameManager.levelScene = this.bossListView[this.indexBossView].lvBoss;
			Singleton<AnalysticManager>.Instance.BossMode(TypeBossMode.Medium, GameManager.levelScene);
			GameManager.difficultLevelBoss = 2;
			Singleton<WaitScene>.Instance.LoadScene("LoadingBoss");
		}
	}

	public void HandleEventManagerOnClickHard()
	{
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
		if (UIChooseLevel.instance.questObject.activeInHierarchy && UIChooseLevel.instance.txtTimeQuest.text == string.Empty)
		{
			ItemManager.isQuestAvaiable = true;
		}
		else
		{
			ItemManager.isQuestAvaiable = false;
		}
		if (PlayerPrefs.GetInt("StarBoss" + this.bossListView[this.indexBossView].lvBoss, 0) <= 1)
		{
			SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.title_defeat_boss_medium), null, null, string.Empty);
		}
		else
		{
			GameManager.levelScene = this.bossListView[this.indexBossView].lvBoss;
			Singleton<AnalysticManager>.Instance.BossMode(TypeBossMode.Hard, GameManager.levelScene);
			GameManager.difficultLevelBoss = 3;
			Singleton<WaitScene>.Instance.LoadScene("LoadingBoss");
		}
	}

	private void AssignBundledPrefabs(int delta, int bundleIndex)
	{
		MGLoadBundle.instance.GetPrefab("pack" + bundleIndex, "BundledBossPreview" + bundleIndex, delegate(GameObject go)
		{
			if (go != null)
			{
				GameObject preview = UnityEngine.Object.Instantiate<GameObject>(go);
				preview.transform.SetParent(this.bossListView[0].transform.parent);
				preview.transform.ZeroToParent(true, true, true);
				// The range ends at the next bundle's start, or at the array end for the last
				// bundle, capped to the array length. If bundle 1 starts at 10 and bundle 2 at 20,
				// slots 10 to 19 take children Boss11 to Boss20.
				int endIndex = (bundleIndex >= MGLoadBundle.bundleStartBoss.Length - 1) ? this.bossListView.Length : MGLoadBundle.bundleStartBoss[bundleIndex + 1];
				if (endIndex > this.bossListView.Length)
				{
					endIndex = this.bossListView.Length;
				}
				Debug.Log(string.Concat(new object[]
				{
					"MAX LENGTH: ",
					endIndex,
					"; bundleIndex: ",
					bundleIndex
				}));
				for (int i = MGLoadBundle.bundleStartBoss[bundleIndex]; i < endIndex; i++)
				{
					this.bossListView[i] = preview.transform.Find("Boss" + (i + 1)).GetComponent<CheckBoss>();
				}
				foreach (CheckBoss checkBoss in this.bossListView)
				{
					if (checkBoss != null)
					{
						checkBoss.gameObject.SetActive(false);
					}
				}
				// Re-entering with delta 0 counts as a start, which resets visibility and the
				// index; a negative delta slides as back.
				this.ChangeBossView(delta, delta >= 0, delta == 0);
			}
			else
			{
				this.FallbackToSafeIndex();
			}
		}, false);
	}

	/// <summary>
	/// Hides the loaded bosses up to the first null slot and clamps the lvBossSee-based index into
	/// that range. For example, lvBossSee 40 gives 9, but with only slots 0 to 5 loaded it gives 5.
	/// It then redraws without moving, sliding as next when the index is above 0.
	/// </summary>
	private void FallbackToSafeIndex()
	{
		int lastIndex = 0;
		for (int i = 0; i < this.bossListView.Length; i++)
		{
			if (this.bossListView[i] == null)
			{
				break;
			}
			this.bossListView[i].gameObject.SetActive(false);
			lastIndex = i;
		}
		this.indexBossView = Mathf.Clamp(ItemManager.lvBossSee / 4 - 1, 0, lastIndex);
		this.ChangeBossView(0, this.indexBossView > 0, false);
	}
}
