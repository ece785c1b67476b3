using System;
using UnityEngine;
using UnityEngine.UI;

// Asks the player to rate the game after an early level: Rate opens the store page and is not asked again; either
// answer then goes on with what the caller was doing.
public class DialogRateGame : SingletonPopup<DialogRateGame>
{
    public Button btnRate;
    public Button btnLater;

    Action onClosed;

    void Start()
    {
        btnRate.onClick.AddListener(ClickRate);
        btnLater.onClick.AddListener(ClickLater);
    }

    public void Show(Action onClosed)
    {
        this.onClosed = onClosed;
        Show(null, true);
    }

    void ClickRate()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        PlayerPrefs.SetInt("RateGame", 1);
        Application.OpenURL("market://details?id=" + Application.identifier);
        Hide(onClosed);
    }

    void ClickLater()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Hide(onClosed);
    }
}
