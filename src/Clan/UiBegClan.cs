/*
 * Drives a button that asks the clan for aid of the set type. A click plays a sound, shows a
 * waiting popup and posts the request through DungRequestBehaviour.mAskClanAid. On success the aid
 * is announced in the clan chat channel and the aid popup shows the send delay; on failure the
 * waiting popup closes with the message.
 */
using ABIPlugins;
using Clan;
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class UiBegClan : MonoBehaviour
{
    public ClanAidType type;
    public Button btnBeg;
    public PopupClanAid mPopupClanAid;

    private void Start()
    {
        btnBeg.onClick.AddListener(Beg);
    }

    public void Active()
    {
        btnBeg.interactable = true;
    }

    public void InActive()
    {
        btnBeg.interactable = false;
    }
    
    public void Beg()
    {
        Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK, false);
        SingletonPopup<UIWating>.Instance.Show();
        // The same name is passed twice; C# overload resolution binds the ClanAid overload to the
        // success parameter and the string overload to the error one, by each parameter's type.
        DungRequestBehaviour.mAskClanAid.Request(type,Callback,Callback);
    }

    void Callback(ClanAid result, long timeDelaySent)
    {
        Debug.Log(result.aidId);
        SingletonPopup<UIWating>.Instance.Hide(TSingleton<LocalizationManager>.Instance.GetLocalizedValue("txt_want_done"), null, TSingleton<LocalizationManager>.Instance.GetLocalizedValue("clan_txt120"));
        ClanAidData clanAidData = Singleton<DungRequestBehaviour>.Instance.ConvertToClanAidData(result);
        MessageData messageData = new MessageData(MessageCmd.ClanAid, clanAidData.ToJson());
        mPopupClanAid.ShowAsk(timeDelaySent);
        // The chat message goes out only when a clan channel is known; otherwise the aid is still
        // requested and the popup shown, but nothing is posted to chat.
        if (ChatHandler.Instance.ClanChannelInfo != null)
        { 
            Debug.Log("Sent Message Aid Pack");
            ChatHandler.Instance.SendPublishMessage(ChatHandler.Instance.ClanChannelInfo, messageData);
        }
    }

    void Callback(string result)
    {
        SingletonPopup<UIWating>.Instance.Hide(result, null, TSingleton<LocalizationManager>.Instance.GetLocalizedValue("clan_txt120"));
    }
}
