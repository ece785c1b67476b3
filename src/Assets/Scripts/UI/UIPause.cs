using UnityEngine;
using UnityEngine.UI;

// The pause popup: while it shows, time stands still and the sound is off; Resume goes on, Home leaves the level.
public class UIPause : SingletonPopup<UIPause>
{
    public Button btnResume;
    public Button btnHome;

    void Start()
    {
        btnResume.onClick.AddListener(ClickResume);
        btnHome.onClick.AddListener(ClickHome);
    }

    public void PauseActive()
    {
        if (GameManager.state != GameManager.State.Playing)
        {
            return;
        }
        Show();
        Time.timeScale = 0f;
        ItemManager.isPause = true;
        AudioListener.volume = 0f;
    }

    public void ClickResume()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Hide();
        Time.timeScale = 1f;
        ItemManager.isPause = false;
        AudioListener.volume = SoundManager.MAX_VOLUME;
    }

    void ClickHome()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Hide();
        Time.timeScale = 1f;
        UIGameplay.instance.ClickHome();
    }
}
