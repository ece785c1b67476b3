/*
 * Shows home-screen buttons for gifts, a message and a subscription offer, and routes their clicks
 * to a scene or to popups. Start wires the listeners and starts Init. Two seconds later, a player
 * past campaign level 3 sees the message button when a message is pending, and only otherwise the
 * subscription button when an offer is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Giftcontrol : Singleton<Giftcontrol>
{
    
    public Button btnMessage, btnGift, btnSubscription;

    public List<Sprite> listSubs = new List<Sprite>();

    private void Start()
    {
        btnMessage.onClick.AddListener(()=> ClickMessage());
        btnGift.onClick.AddListener(()=> ClickGift());
        btnSubscription.onClick.AddListener(()=> ClickSubs());
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(2f);
        if (DecodeData.Get(GAMESTATE.LEVEL, 0) > 3)
        {
            if (GAMESTATE.IsMessage == 1)
            {
                btnMessage.gameObject.SetActive(true);
            }
            else if ((int)SubscriptionManager.showSubscription != 0)
            {
                // showSubscription counts from 1, so 1 picks listSubs[0]; 0 means no offer and is
                // excluded above.
                btnSubscription.image.sprite = listSubs[(int)SubscriptionManager.showSubscription - 1];
                // Resizes the button to the chosen sprite's own size.
                btnSubscription.image.SetNativeSize();
                btnSubscription.gameObject.SetActive (true);
            }
        }
    }

    public void ClickGift()
    {
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        Singleton<WaitScene>.Instance.LoadScene("Gift");
    }

    public void ClickMessage()
    {
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        // Shows the pending message's content from GAMESTATE.Mes.
        SingletonPopup<UIDialogMessage>.Instance.Show(GAMESTATE.Mes.Content);
    }

    public void ClickSubs()
    {
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        SingletonPopup<UiSubscription>.Instance.Show();
    }
}
