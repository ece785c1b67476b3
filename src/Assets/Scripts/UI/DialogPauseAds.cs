using UnityEngine;
using UnityEngine.UI;

// Shown once a revive is paid for: the game stands still until the player taps to go on, then the ship comes back.
public class DialogPauseAds : SingletonPopup<DialogPauseAds>
{
    public Button btnResume;

    void Start()
    {
        btnResume.onClick.AddListener(ClickResume);
    }

    void OnEnable()
    {
        GAMESTATE.isPauseAds = true;
        ItemManager.isPause = true;
        Time.timeScale = 0f;
    }

    void OnDisable()
    {
        GAMESTATE.isPauseAds = false;
    }

    public void ClickResume()
    {
        ItemManager.isPause = false;
        Time.timeScale = 1f;
        AudioListener.volume = SoundManager.MAX_VOLUME;
        GameManager.Instance.Relife();
        Hide();
    }
}
