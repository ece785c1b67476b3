/*
 * Shows the recommended ship's sprite from sprShips, counting ships from 1, then scales the popup
 * in. Go hides it and loads the Upgrade scene; Close only hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The popup recommending a ship (ItemManager.shipRecommend): Go opens it on the upgrade screen, Close goes back.
public class UIRecommnedGun : SingletonPopup<UIRecommnedGun>
{
    public Image imgShip;
    public List<Sprite> sprShips;
    public Button btnGo;
    public Button btnClose;

    public TypeRecommend typeRecommend;

    void Start()
    {
        btnGo.onClick.AddListener(ClickGo);
        btnClose.onClick.AddListener(ClickClose);
    }

    public void Show(TypeRecommend type)
    {
        typeRecommend = type;
        if (type == TypeRecommend.SHIP)
        {
            // For example, ship 4 shows sprShips[3], so the list holds one sprite per ship number
            // in order.
            imgShip.sprite = sprShips[ItemManager.shipRecommend - 1];
        }
        Show(null, true);
    }

    void ClickGo()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Hide(() =>
        {
            WaitScene.Instance.LoadScene("Upgrade");
        });
    }

    void ClickClose()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Hide();
    }
}
