using UnityEngine;
using UnityEngine.UI;

// The popup before a level is played again: Play starts it (an endless run from its first wave), Continue (endless, with a
// paused run saved) goes on with the saved run, Close goes back to the level choice.
public class UICustomItem : SingletonPopup<UICustomItem>
{
    public Button btnPlay;
    public Button btnContinue;
    public Button btnClose;

    public bool endless;

    // The support ship chosen for the level (0: none) and the mark that one is chosen.
    public Image imgSpaceship;
    public Sprite[] sprSpaceship;
    public GameObject objChosen;

    void Start()
    {
        btnPlay.onClick.AddListener(ClickPlay);
        btnContinue.onClick.AddListener(ClickContinue);
        btnClose.onClick.AddListener(ClickClose);
    }

    public void Show(bool endless)
    {
        this.endless = endless;
        btnContinue.gameObject.SetActive(endless && PlayerPrefs.GetInt("SaveGameNew") != 0);
        Show(null, true);
    }

    public void ChangeImageSpaceship(int ship, bool isChosen)
    {
        imgSpaceship.sprite = sprSpaceship[ship];
        objChosen.SetActive(isChosen);
    }

    void ClickPlay()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Hide(() =>
        {
            GameManager.relifeInlevel = false;
            if (endless)
            {
                PlayerPrefs.SetInt("SaveGameNew", 0);
                WaitScene.Instance.LoadScene("LoadingEndLess");
            }
            else
            {
                WaitScene.Instance.LoadScene("Loading");
            }
        });
    }

    void ClickContinue()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Hide(() =>
        {
            GameManager.relifeInlevel = false;
            WaitScene.Instance.LoadScene("LoadingEndLess");
        });
    }

    void ClickClose()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Hide(() =>
        {
            WaitScene.Instance.LoadScene(endless ? "EndLessChose" : "ChoseLevel");
        });
    }
}
