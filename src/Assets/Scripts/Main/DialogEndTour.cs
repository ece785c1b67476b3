/*
 * Shows the end-of-tournament popup: the wave reached, the time bonus and the best wave for the
 * current tournament. The best wave is kept in PlayerPrefs. When the new wave beats it, the stored
 * value is updated at once and a rolling-number effect plays after one second. Disabling the popup
 * clears the dim background and the floating ad.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using ABIPlugins;
public class DialogEndTour : MonoBehaviour
{
    public Text txtTime;
    public Text txtWave;
    public Text txtHighWave;
    public GameObject ui;
    bool checkUi;

    public TimeController time;

    int highWave;
    int wave;
    public GameObject obHighWave;
    void OnEnable()
    {
        Singleton<SoundManager>.Instance.PlayMusic(GAMESTATE.MUSIC_DEFEAT, false);
        wave = SingletonGame<LevelManager>.Instance.GetWave();
        txtWave.text = wave.ToString();
        txtTime.text = time.timebonus.ToString();
        UIGameplay.instance.bgDark.SetActive(true);
		ShowHighScore();
        ShowUI();
    }

	void ShowHighScore()
	{
        highWave = PlayerPrefs.GetInt("HighWaveCurrentTournament", 0);
		// The label shows the new best right away; UpdateHighWave only adds the animation on top.
		if(highWave < wave)
		{
			highWave = wave;
            PlayerPrefs.SetInt("HighWaveCurrentTournament", highWave);
			StartCoroutine(UpdateHighScore());
		}
        
		txtHighWave.text = highWave.ToString("n0");
	}

	IEnumerator UpdateHighScore()
	{
		yield return new WaitForSeconds(1f);
		obHighWave.GetComponent<RollNumber>().UpdateHighWave ();
	}

	void OnDisable()
	{
		DeactiveAll();
	}

	private void DeactiveAll()
	{
		UIGameplay.instance.bgDark.SetActive(false);
		ui.SetActive(false);
		Singleton<ABIPlugins.CrossAdsManager>.Instance.HideFloatAds();
	}
	
	void ShowUI()
    {
        Singleton<EventBackButton>.Instance.endGameSuccess = true;
        // The back button is unlocked at once here, unlike the delayed unlock in the other result
        // dialogs.
        if (DecodeData.Get(GAMESTATE.LEVEL, 0) > 3) Singleton<ABIPlugins.CrossAdsManager>.Instance.ShowFloatAds();
    }
}
