using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The end-of-level panel recommending a ship the player does not have yet; its button opens that ship on the
// upgrade screen.
public class UIRecommendInGame : MonoBehaviour
{
    public GameObject panelRecommend;
    public Image imgShip;
    public List<Sprite> sprShips;
    public Button btnRecommend;

    int typeShip;

    void Start()
    {
        btnRecommend.onClick.AddListener(ClickRecommend);
    }

    public void ShowRecommend(int typeShip)
    {
        this.typeShip = typeShip;
        imgShip.sprite = sprShips[typeShip - 1];
        panelRecommend.SetActive(true);
    }

    void ClickRecommend()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        ItemManager.shipRecommend = typeShip;
        WaitScene.Instance.LoadScene("Upgrade");
    }
}
