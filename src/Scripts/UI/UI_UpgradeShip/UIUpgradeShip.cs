/*
 * Drives the ship upgrade screen, switching between a main-ship tab and a drone tab, and exposes
 * itself through the static instance set in Awake. Drone selection goes through ClickSelectMini,
 * which sets currentIndexMini. The setter scrolls the drone menu with a tween, and CheckBackNext
 * then toggles the arrow buttons and refreshes uiMiniShip. Ownership, piece, ticket, gold and
 * crystal counts from ItemManager, GoldInapp and DecodeData decide which unlock and skin
 * notifications appear. Other members show or hide main-ship panels, set star sprites and lead to
 * the clan flow or the VIP scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using JsonFx.Json;
using ABIPlugins;
using System.Text;
using Localization;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

public class UIUpgradeShip : MonoBehaviour {

	public IconPickUpgrade iconPickUpgrade;
	public static UIUpgradeShip instance;
	public Button tabMainShip;
	public Button tabMiniShip;
	public RectTransform rectTabMini;
	public GameObject selectMain, selectMini;
	public GameObject groupMain, groupMini;
	public GameObject uiMain, uiMini;
	public GameObject uiMainUnlocked;
	public Sprite sprTabActive, sprTabDeactive;
	public Text txtNameMini;
	public Button btnBack, btnNext, btnInfoCP;

	[Header ("Main Ship")]
	public GameObject[] listMainLock;
	public GameObject[] listMainUnlock;
	public Text txtPieceLock, txtPieceUnlock;
	public Image[] starMain;
	public Sprite sprStarActive, sprStarDeactive;
	[Header ("Mini Ship")]
	public static string[] listNameMini = {"txt_drone1", "txt_drone2", "txt_drone3", "txt_drone4",
										"txt_drone5", "txt_drone6", "txt_drone7", "txt_drone8"
	};
	public GameObject[] listMiniShip;
	public Button[] btnMiniShip;
	public UIMiniShip uiMiniShip;
	public GameObject[] notiUnlockMini;
	public GameObject notiMiniTab;
	/// <summary>
	/// Unlock costs per zero-based drone index, read together by CheckNotiUnlockMini. The drone at
	/// index 2 needs 30 tickets and 10000 gold, or 30 pieces.
	/// </summary>
	private int[] ticketUnlockMini = {10, 20, 30, 40, 50, 60, 70, 80};
	private int[] goldUnlockMini = {2000, 5000, 10000, 17000, 26000, 37000, 50000, 70000};
	private int[] pieceUnlockMini = {10, 20, 30, 40, 50, 60, 70, 80};
	[Header ("Main Skin")]
	public GameObject notiSkin;
	public GameObject uiMainSkin;
	public GameObject[] mainSkin;

	public RectTransform rectUnlock;
	private int _currentIndexMini;
	/// <summary>
	/// Setting this property also scrolls the drone menu, so every assignment starts a new scroll
	/// tween.
	/// </summary>
	public int currentIndexMini {
		get {
			return _currentIndexMini;
		}
		set {
			_currentIndexMini = value;
			SetShipMenuIndexMini (_currentIndexMini);
		}
	}

	private Tween twnShipMenuMini;
	public ScrollRect srShipMenuMini;
	public void SetShipMenuIndexMini (int index)
	{

		// A running scroll is killed without jumping to its end, so the new tween starts from the
		// current position.
		if (twnShipMenuMini != null && twnShipMenuMini.IsActive ())
			twnShipMenuMini.Kill (false);
		// Each index step moves the normalized scroll by 0.1425, so index 4 targets 0.57 and index
		// 7 targets 0.9975.
		twnShipMenuMini = DOTween.To (() => srShipMenuMini.horizontalNormalizedPosition, x => srShipMenuMini.horizontalNormalizedPosition = x, index * 0.1425f, 0.3f);
	}

	void Awake ()
	{
		instance = this;
		// Shows the first drone's name until a drone is selected.
		txtNameMini.text = LocalizationManager.Instance.GetLocalizedValue (listNameMini[0]);
	}
	void Start ()
	{
		tabMainShip.onClick.AddListener (ClickTabMain);
		tabMiniShip.onClick.AddListener (ClickTabMini);
		btnBack.onClick.AddListener (ClickBack);
		btnNext.onClick.AddListener (ClickNext);
		btnInfoCP.onClick.AddListener (ClickInfoCP);
		CheckBackNext ();
		txtPieceUnlock.text = ItemManager.Instance.GetPiece ().ToString ();

		// One-shot flag from DailyQuestManager. When it is set, the screen opens on the drone tab,
		// and clearing it lets later visits start on the main tab.
		if (DailyQuestManager.isGoMiniship) {
			ClickTabMini ();
			DailyQuestManager.isGoMiniship = false;
		}
    }

    public void HideUiMainSkin ()
	{
		for (int i = 0; i < mainSkin.Length; i++)
			mainSkin[i].SetActive (false);
		uiMainSkin.SetActive (false);
		groupMain.SetActive (true);
		if(iconPickUpgrade != null && iconPickUpgrade.mainSpaceship != null) {
			iconPickUpgrade.mainSpaceship.localPosition = new Vector3(0, 0);
			// Turning the ship object off and on again makes Unity run its components' OnDisable
			// and OnEnable after the position reset.
			iconPickUpgrade.mainSpaceship.gameObject.SetActive(false);
			iconPickUpgrade.mainSpaceship.gameObject.SetActive(true);
		}
    }

	public void ShowMainLock (int indexShip)
	{
		HideAllMain ();
		listMainLock[indexShip].SetActive (true);
    }

	public void ShowMainUnlock (int indexShip)
	{
		uiMainUnlocked.SetActive (true);
		HideAllMain ();
		listMainUnlock[indexShip].SetActive (true);
        
	}

	void HideAllMain ()
	{
		for (int i = 0; i < listMainLock.Length; i++) {
			// Lock panels at indices 0 to 2 are left as they are, and from index 3 on they are
			// hidden. listMainUnlock uses the same i, so it must be at least as long as
			// listMainLock.
			if (i >= 3) {
				listMainLock[i].SetActive (false);
			}
				
			listMainUnlock[i].SetActive (false);
		}
	}

	void ClickBack ()
	{
		if (currentIndexMini > 0) {
			// The setter starts the scroll, then ClickSelectMini assigns the same index again and
			// restarts the tween toward the same position.
			currentIndexMini--;
			ClickSelectMini (currentIndexMini);
			Debug.Log (currentIndexMini);
		}
		CheckBackNext ();
	}

	void ClickNext ()
	{
		// Indices run from 0 to MAX_DRONE - 1.
		if (currentIndexMini < SyncDataUtil.MAX_DRONE - 1) {
			currentIndexMini++;
			ClickSelectMini (currentIndexMini);
		}
		CheckBackNext ();
	}

	void ClickInfoCP ()
	{
		SoundManager.Instance.PlaySoundUI (GAMESTATE.SOUND_CLICK);
		PanelCPInfo.Instance.Show ();
    }

	void CheckBackNext ()
	{
		// Back is hidden on the first drone, Next on the last, and both are shown in between.
		// uiMiniShip is refreshed in every case.
		if (currentIndexMini == 0) {
			btnBack.gameObject.SetActive (false);
			btnNext.gameObject.SetActive (true);
		} else if (currentIndexMini == SyncDataUtil.MAX_DRONE - 1) {
			btnNext.gameObject.SetActive (false);
			btnBack.gameObject.SetActive (true);
		} else if (currentIndexMini > 0 && currentIndexMini < SyncDataUtil.MAX_DRONE - 1) {
			btnBack.gameObject.SetActive (true);
			btnNext.gameObject.SetActive (true);
		}
		uiMiniShip.SetInfo ();

	}

	void ClickTabMain ()
	{
		SoundManager.Instance.PlaySoundUI (GAMESTATE.SOUND_CLICK);
		tabMainShip.GetComponentInChildren<Gradient>().enabled = false;
		tabMiniShip.GetComponentInChildren<Gradient>().enabled = true;
		tabMainShip.GetComponent<Image> ().sprite = sprTabActive;
		tabMiniShip.GetComponent<Image> ().sprite = sprTabDeactive;
        
		groupMain.SetActive (true);
		if(iconPickUpgrade != null && iconPickUpgrade.mainSpaceship != null) {
			iconPickUpgrade.mainSpaceship.localPosition = new Vector3(0, 0);
		}
		uiMain.SetActive (true);

		groupMini.SetActive (false);
		uiMini.SetActive (false);
		selectMain.SetActive (true);
		selectMini.SetActive (false);
		// Shows owned pieces against the piece count needed to unlock, while the unlocked panel
		// shows only the owned count.
		txtPieceLock.text = ItemManager.Instance.GetPiece ().ToString () + "/" + SyncDataUtil.PIECE_UNLOCK_GUN10;
		txtPieceUnlock.text = ItemManager.Instance.GetPiece ().ToString ();
	}

	public void ClickTabMini ()
	{
		SoundManager.Instance.PlaySoundUI (GAMESTATE.SOUND_CLICK);
		tabMainShip.GetComponentInChildren<Gradient>().enabled = true;
		tabMiniShip.GetComponentInChildren<Gradient>().enabled = false;
		tabMainShip.GetComponent<Image> ().sprite = sprTabDeactive;
		tabMiniShip.GetComponent<Image> ().sprite = sprTabActive;
		groupMain.SetActive (false);
		uiMain.SetActive (false);
		groupMini.SetActive (true);
		uiMini.SetActive (true);
		selectMain.SetActive (false);
		selectMini.SetActive (true);
		notiMiniTab.SetActive(false);
		int indexMini = 0;
		// Scans drone numbers 1..MAX_DRONE and keeps the highest one owned. With drones 1, 2 and 5
		// owned, indexMini is 5 and drone index 4 is selected; with none owned, nothing is
		// selected.
		for (int i = 1; i <= SyncDataUtil.MAX_DRONE; i++) {
			
			if (ItemManager.Instance.GetMiniShip (i) == 1) {
				indexMini = i;
			}
			
		}
		if (indexMini != 0) {
			ClickSelectMini (indexMini - 1);
		}
		// Owning drone 6 or higher shifts the tab strip to x = -440, keeping its y and z.
		if (indexMini >= 6) {
			rectTabMini.localPosition = new Vector3(-440, rectTabMini.localPosition.y, rectTabMini.localPosition.z);
		}
	}

	public void ClickSelectMini (int indexShip)
	{
		SoundManager.Instance.PlaySoundUI (GAMESTATE.SOUND_CLICK);
		currentIndexMini = indexShip;
		// ItemManager numbers drones from 1, hence the +1 when marking the drone as seen.
		ItemManager.Instance.SetSeenNewMini (indexShip + 1);
		notiUnlockMini [currentIndexMini].SetActive (false);
		// All drone models and buttons are reset to image 0 first; then only the selected one is
		// shown and switched to image 1.
		HideAllMini ();
		btnMiniShip[currentIndexMini].GetComponent<ImageChange>().ChangeImageUI(1);
		listMiniShip [currentIndexMini].SetActive (true);
		txtNameMini.text = LocalizationManager.Instance.GetLocalizedValue (listNameMini [currentIndexMini]);
		Debug.Log("txtNameMini.text:" + txtNameMini.text);
		CheckBackNext ();
	}

	void HideAllMini ()
	{
		for (int i = 0; i < SyncDataUtil.MAX_DRONE; i++) {
			listMiniShip [i].SetActive (false);
			btnMiniShip[i].GetComponent<ImageChange>().ChangeImageUI(0);
		}
	}

	public void UpdateStar (int index)
	{
		//Update Star
		for (int i = 0; i < 5; i++) {
			starMain[i].sprite = sprStarDeactive;
		}
		int starCurrent = 0;
		// Maps the ship index to a star count: 1 to 3 gives 1, 4 to 5 gives 2, 6 gives 3, 7 to 8
		// gives 4, 9 to 10 gives 5, and anything else gives 0. Index 8 thus lights the first four
		// stars.
		if (index >= 1 && index <= 3)
			starCurrent = 1;
		else if (index == 4 || index == 5)
			starCurrent = 2;
		else if (index == 6)
			starCurrent = 3;
		else if (index == 7 || index == 8)
			starCurrent = 4;
		else if (index == 9 || index == 10)
			starCurrent = 5;
		for (int i = 0; i < starCurrent; i++) {
			starMain[i].sprite = sprStarActive;
		}
    }

	public void ClickClan ()
	{
		SoundManager.Instance.PlaySoundUI (GAMESTATE.SOUND_CLICK);
		// With the clan feature off, only a coming-soon dialog appears.
		if (GAMESTATE.isClan) {

			// The level gate applies only when ENABLE_PVELV20 is on. A player below
			// minLevelToJoinClan gets a message and nothing else happens.
			if (DecodeData.Get (GAMESTATE.LEVEL) < SyncDataUtil.minLevelToJoinClan && GameContext.ENABLE_PVELV20) {
				DialogConfirm.Instance.Show (LocalizationManager.Instance.GetLocalizedValue (LocalizationKey.msg_pass_x_lv_campaign_first, SyncDataUtil.minLevelToJoinClan));
				return;
			}

			// A saved currentID restores the user id and name into GAMESTATE, drops the chat
			// connection and starts the clan flow. Without one, the player is asked for a name
			// first.
			if (!string.IsNullOrEmpty (PlayerPrefs.GetString ("currentID"))) {
				GAMESTATE.user_id = PlayerPrefs.GetString ("currentID");
                GAMESTATE.name = PlayerPrefs.GetString("NameUser", string.Empty);
				ChatHandler.Instance.Disconnected ();
				DungRequestBehaviour.Instance.InitClan ();
			} else {
				UIInputName.Instance.Show ();
			}
		} else {
			DialogConfirm.Instance.Show (LocalizationManager.Instance.GetLocalizedValue (LocalizationKey.msg_coming_soon));
		}
    }

	public void CheckNotiUnlockMini ()
	{
		for (int i = 0; i < SyncDataUtil.MAX_DRONE; i++) {
			// GetMiniShip takes the 1-based drone number, and 0 means the drone is not owned.
			if (ItemManager.Instance.GetMiniShip (i + 1) == 0) {
				// A drone qualifies with enough tickets together with enough gold, or with enough
				// pieces alone. The first qualifying drone lights its badge and the tab badge and
				// then returns, so badges of later drones keep whatever state they had. The tab
				// badge is only turned off in ClickTabMini.
				if ((ItemManager.Instance.GetTicketMiniship () >= ticketUnlockMini [i] && GoldInapp.Instance.CheckGold (goldUnlockMini [i])) || ItemManager.Instance.GetPiece () >= pieceUnlockMini [i]) {
					notiUnlockMini [i].SetActive (true);
					notiMiniTab.SetActive(true);
					return;
				} else {
					notiUnlockMini [i].SetActive (false);
				}
			} else {
				notiUnlockMini [i].SetActive (false);
			}
		}
	}

	public bool CheckNotiUnlockSkin (int typeShip)
	{
		// No skin notification is shown for a ship that is not owned or whose skin button has
		// already been clicked.
		if (DecodeData.Get (UpgradeWP.GetSpaceShipPrefsNew (typeShip)) == 0) {
			return false;
		}
		if (ItemManager.Instance.GetClickSkin (typeShip) == 1) {
			return false;
		}
		// Each case checks that one skin key is unowned and its price is affordable. Type 4 checks
		// GAMESTATE.SKIN + 41 against 120 crystals, type 1 checks SKIN + 12 against 150, and type
		// 10 asks for 100 pieces instead of crystals. Types outside 1 to 10 return false.
		switch (typeShip) {
		case 1:
			if (DecodeData.Get (GAMESTATE.SKIN + 12) == 0 && GoldInapp.Instance.CheckCrystal (150) == true) {
				return true;
			}
			break;
		case 2:
			if (DecodeData.Get (GAMESTATE.SKIN + 21) == 0 && GoldInapp.Instance.CheckCrystal (100) == true) {
				return true;
			}
			break;
		case 3:
			if (DecodeData.Get (GAMESTATE.SKIN + 31) == 0 && GoldInapp.Instance.CheckCrystal (100) == true) {
				return true;
			}
			break;
		case 4:
			if (DecodeData.Get (GAMESTATE.SKIN + 41) == 0 && GoldInapp.Instance.CheckCrystal (120) == true) {
				return true;
			}
			break;
		case 5:
			if (DecodeData.Get (GAMESTATE.SKIN + 51) == 0 && GoldInapp.Instance.CheckCrystal (150) == true) {
				return true;
			}
			break;
		case 6:
			if (DecodeData.Get (GAMESTATE.SKIN + 61) == 0 && GoldInapp.Instance.CheckCrystal (170) == true) {
				return true;
			}
			break;
		case 7:
			if (DecodeData.Get (GAMESTATE.SKIN + 71) == 0 && GoldInapp.Instance.CheckCrystal (200) == true) {
				return true;
			}
			break;
		case 8:
			if (DecodeData.Get (GAMESTATE.SKIN + 81) == 0 && GoldInapp.Instance.CheckCrystal (250) == true) {
				return true;
			}
			break;
		case 9:
			if (DecodeData.Get (GAMESTATE.SKIN + 91) == 0 && GoldInapp.Instance.CheckCrystal (500) == true) {
				return true;
			}
			break;
		case 10:
			if (DecodeData.Get (GAMESTATE.SKIN + 101) == 0 && ItemManager.Instance.GetPiece () >= 100) {
				return true;
			}
			break;
		}

		return false;
	}
	public void ClickRequireVip ()
	{
		SoundManager.Instance.PlaySoundUI (GAMESTATE.SOUND_CLICK);
		SceneManager.LoadScene ("Vip");
	}
}
