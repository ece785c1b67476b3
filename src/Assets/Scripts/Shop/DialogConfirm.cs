/*
 * Shows a modal confirmation popup in one of two layouts, chosen by whether a yes callback is
 * given. With a yes callback it shows Yes and No buttons. Without one it shows only OK. Each
 * button plays a click, hides the popup, and runs the stored callbacks only once hiding has
 * finished.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DialogConfirm : SingletonPopup<DialogConfirm> {
	Action YesAction = null;
	Action NoAction = null;
	public Text textContent;
    public Text txtTit;
    public Button YesButton, NoButton, OkButton;
    public bool checkShow;

    /// <summary>
    /// A null OnYesAction gives the OK-only layout, which suits plain messages.
    /// </summary>
    public void Show(string content, Action OnYesAction = null, Action OnNoAction = null, string tit = "")
    {
        textContent.text = content;
        txtTit.text = tit;
        if (OnYesAction == null)
        {
            YesButton.gameObject.SetActive(false);
            NoButton.gameObject.SetActive(false);
            OkButton.gameObject.SetActive(true);
        }
        else
        {
            YesButton.gameObject.SetActive(true);
            NoButton.gameObject.SetActive(true);
            OkButton.gameObject.SetActive(false);
        }
        YesAction = OnYesAction;
        NoAction = OnNoAction;
        Show(null, true);
    }

    /// <summary>
    /// Always uses the OK layout and clears NoAction, so OK runs only OnYesAction.
    /// </summary>
    public void ShowInapp(string content, Action OnYesAction) {
        textContent.text = content;
		
		YesButton.gameObject.SetActive(false);
		NoButton.gameObject.SetActive(false);
		OkButton.gameObject.SetActive(true);
		YesAction = OnYesAction;
		NoAction = null;
		Show(null, true);
	}
	
	public void OnClickNo() {
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        Hide(() => {
			if (NoAction != null)
                NoAction();
		});
    }
	
	public void OnClickYes() {
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        Hide(() => {
			if (YesAction != null)
                YesAction();
		});
    }

    /// <summary>
    /// OK runs the yes callback and then the no callback, so a caller passing both to Show gets
    /// both.
    /// </summary>
    public void OnClickOk()
    {
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        Hide(() => {
            if (YesAction != null)
                YesAction();
            if (NoAction != null)
                NoAction();
        });
    }
}
