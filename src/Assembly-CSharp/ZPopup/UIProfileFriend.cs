/*
 * Opens a friend's profile popup from a User record. The avatar is downloaded into imgAvatar using
 * friend.k, the name is cut to 16 characters, and the ship sprite and stats are derived from the
 * record's fields before the popup opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIProfileFriend : SingletonPopup<UIProfileFriend> {
    public Image imgAvatar;

    public Text txtName;
    public Text txtCampaign;
    public Text txtEndless;

    public Image  imgSpaceship;
    public Text txtLimit;
    public Text  txtPower;
    public Text txtCombat;
    public Button btnClose;
    public List<Sprite> listSpaceship;

    // Use this for initialization
    void Start () {
        btnClose.onClick.AddListener(()=>ClickClose());
    }
	
    private void ClickClose()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Hide();
    }

	public void Show(User friend)
    {
        FBAvatarDownloader.Instance.DownloadAvatar(imgAvatar, friend.k);

        string nameOriginal = friend.n;
        if (friend.n.Length > 16)
            nameOriginal = friend.n.Substring(0, 16);
        txtName.text = nameOriginal;
        txtEndless.text = "" + friend.b;
        txtCampaign.text = "" + friend.c;

        // friend.h is raised to at least 3 on the passed object itself. It picks listSpaceship[h -
        // 1] and adds h - 3 to the power: h 1 gives sprite 2 and power g + 10, while h 5 gives
        // sprite 4 and power g + 12.
        if (friend.h < 3)
            friend.h = 3;
        imgSpaceship.sprite = listSpaceship[friend.h - 1];
        txtLimit.text = "" + (friend.f + 10);
        txtPower.text = "" + (friend.g + 10 + (friend.h - 3));
        // The e value is shown with "000" appended as text, so 12 reads "12000".
        txtCombat.text = "" + friend.e+"000";
        Show();
    }
}
