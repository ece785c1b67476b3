/*
 * Shows a special-mode level's popup. Show records the level and writes its localized title. It
 * marks the level passed when ItemManager reports 1 for it, from the skin list or the level list
 * as ItemManager.isSpecialSkin picks. Play sets ItemManager's special-mode flag and level before
 * the popup hides and the Loading scene loads. Close clears that flag, then loads Home.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;

// The popup of a special-mode level (ship or skin): its number and whether it was passed; Play starts it, Close goes home.
public class UILevelSpecial : SingletonPopup<UILevelSpecial>
{
    public Text txtLevel;
    public GameObject objPassed;
    public Button btnPlay;
    public Button btnClose;

    public int level;

    void Start()
    {
        btnPlay.onClick.AddListener(ClickPlay);
        btnClose.onClick.AddListener(ClickClose);
    }

    public void Show(int level)
    {
        this.level = level;
        txtLevel.text = LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.title_level) + " " + level;
        int passed = ItemManager.isSpecialSkin ? ItemManager.Instance.GetPassSkinSpecial(level) : ItemManager.Instance.GetPassLevelSpecial(level);
        // Any value other than 1 leaves the passed mark hidden.
        objPassed.SetActive(passed == 1);
        Show(null, true);
    }

    void ClickPlay()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        ItemManager.isSpecialMode = true;
        ItemManager.levelSpecial = level;
        Hide(() =>
        {
            GameManager.relifeInlevel = false;
            WaitScene.Instance.LoadScene("Loading");
        });
    }

    void ClickClose()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Hide(() =>
        {
            ItemManager.isSpecialMode = false;
            WaitScene.Instance.LoadScene("Home");
        });
    }
}
