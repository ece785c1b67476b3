/*
 * Drives an event button on a world object: it pulses its scale, shows a sprite and a countdown
 * from TimeEvent every frame, and on click decides whether to open the Event scene.
 * TimeEvent.status picks the sprite: 1 is before, 2 is running, 3 is after, and 0 clears the
 * sprite and both texts. A click needs a Facebook login and campaign level 4 or higher, or it
 * opens the login object or a message. Start also runs a one-time boss value update, guarded by a
 * PlayerPrefs flag that EventController shares.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ButtonEvent : MonoBehaviour
{
    public GameObject loginface;
    public Sprite Eventstart, BeforeEvent, AfterEvent;
    public Text txtDay, txtMinute;
    public Image imgEvent;
    public int Totalsecond, minutes, housr, day;

    private void Start()
    {
        // Scales toward 0.8 over 0.7 seconds and back, repeating 10000 times, which gives a
        // long-running pulse.
        transform.DOScale (0.8f, 0.7f).SetLoops (10000, LoopType.Yoyo);
        Updateboss_V2();
    }

    public void Updateboss_V2()
    {
        // GetInt returns 0 when the key is absent, so the update runs once per install;
        // EventController checks the same key, so whichever runs first does the work.
        if (PlayerPrefs.GetInt("checkupdate_v2") == 0)
        {
            Singleton<ItemManager>.Instance.UpdateValueBoss();
            PlayerPrefs.SetInt("checkupdate_v2", 1);
        }
    }

    private void Update()
    {
      
        if (TimeEvent.status == 0)
        {
            imgEvent.sprite = null;
            txtDay.text = null;
            txtMinute.text = null;
        }
        else
        {
            if(TimeEvent.status == 1){
                imgEvent.sprite = BeforeEvent;
            }
            else if(TimeEvent.status == 2){
                imgEvent.sprite = Eventstart;
            }
            else if(TimeEvent.status == 3){
                imgEvent.sprite = AfterEvent;
            }
            Totalsecond = TimeEvent.seconds;
            // Splits the remaining seconds into whole days, hours and minutes, and drops leftover
            // seconds; 93784 gives 1 day, 2 hours and 3 minutes.
            day = Totalsecond / 86400;
            housr = (Totalsecond - day * 86400) / 3600;
            minutes = (Totalsecond - day * 86400 - housr * 3600) / 60;
            if (day > 0)
            {
                txtDay.text = string.Format("{0} days", day.ToString());
                
            }
            else
            {
                txtDay.text = null;
               
            }
            // The four branches pad hours and minutes to two digits, so 5 hours 7 minutes shows
            // "05:07"; this text is written even while days are shown.
            if (housr >= 10)
            {
                if (minutes >= 10)
                {
                    txtMinute.text = string.Format("{0}:{1}", housr.ToString(), minutes.ToString());
                }
                else if (minutes < 10)
                {
                    txtMinute.text = string.Format("{0}:0{1}", housr.ToString(), minutes.ToString());
                }
            }
            else if (housr < 10)
            {
                if (minutes >= 10)
                {
                    txtMinute.text = string.Format("0{0}:{1}", housr.ToString(), minutes.ToString());
                }
                else if (minutes < 10)
                {
                    txtMinute.text = string.Format("0{0}:0{1}", housr.ToString(), minutes.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Unity calls this only when the press and the release both land on this object's collider.
    /// </summary>
    void OnMouseUpAsButton()
    {

        if (GameObject.Find("SoundClick") != null)
        {
            GameObject.Find("SoundClick").GetComponent<SoundFollow>().PlaySound();
        }

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            if (DecodeData.Get(GAMESTATE.LEVEL, 0) < 4)
            {
                SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_pass_x_lv_campaign_first, 3, null));
                return;
            }

         
            if (!GAMESTATE.GetEvent)
            {
                if (TimeEvent.status == 3)
                {
                    // At status 3 the scene loads only when the gift check reports true; a false
                    // result leaves the player here.
                    TSingleton<FirebaseManager>.Instance.CheckGiveGift((bool callback) =>
                    {
                        if (callback)
                        {
                            Singleton<WaitScene>.Instance.LoadScene("Event");
                        }
                    });
                }
                else
                {
                    Singleton<WaitScene>.Instance.LoadScene("Event");
                }
            }
            else
            {
                TSingleton<FirebaseManager>.Instance.PushcountUserPlayEvent();
                // Once the event is already held, the play count is pushed before the scene loads.
                Singleton<WaitScene>.Instance.LoadScene("Event");
            }


        }
        else
        {
            loginface.SetActive(true);
        }
    }
}
