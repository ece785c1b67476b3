/*
 * Switches which ship skin is shown and keeps the player controller and the special skin effect in
 * step. Init passes the UI flag to every skin once. ChangeSkin turns on only the chosen skin, sets
 * its animator's UI flag, and passes its muzzle and skin to the player controller. PlayIntro and
 * Explode act on the skin chosen last.
 */
using UnityEngine;

public class MGShipSkinController : MonoBehaviour
{
    public PlayerController playerCtrl;

    public bool isUI;
    public MGShipSkin[] skins;

    int skinIndex;

    void Awake()
    {
        Init();
    }

    bool isInited;
    public void Init()
    {
        // Awake calls this too, so any later call does nothing.
        if (isInited)
        {
            return;
        }
        isInited = true;
        foreach (var skin in skins)
        {
            if (skin != null)
            {
                skin.isUI = isUI;
            }
        }
    }

    public void ChangeSkin(int index)
    {
        skinIndex = index;

        // In the upgrade screen, the effect object comes from the upgrade picker. Otherwise it
        // comes from the player.
        if (UIUpgradeShip.instance != null)
        {
            if (index == skins.Length - 1)
            {
                // The effect turns on for the last skin only when it matches the picked type:
                // index 3 for picked index 3 or lower, and index 2 above that. If the last skin
                // doesn't match, the effect is left as it was.
                if ((IconPickUpgrade.Instance.index <= 3 && index == 3) || (IconPickUpgrade.Instance.index > 3 && index == 2))
                {
                    IconPickUpgrade.Instance.fxSkinShip.SetActive(true);
                }
            }
            else
            {
                IconPickUpgrade.Instance.fxSkinShip.SetActive(false);
            }
        }

        else if (Player.Instance != null)
        {
            // Under the player, the last skin also has to be at index 2 or higher. The type limit
            // here is 2, not 3.
            if (index == skins.Length - 1 && index >= 2)
            {
                if ((Player.Instance.currentPlayerType <= 2 && index == 3) || (Player.Instance.currentPlayerType > 2 && index == 2))
                {
                    Player.Instance.skinEffect.SetActive(true);
                }
            }
            else
            {
                Player.Instance.skinEffect.SetActive(false);
            }
        }

        if (skins[skinIndex].anim != null)
        {
            skins[skinIndex].anim.SetBool("IsUI", isUI);
        }

        // Every other skin is hidden, and empty slots are skipped.
        for (int i = 0; i < skins.Length; i++)
        {
            if (skins[i] != null)
            {
                skins[i].gameObject.SetActive(i == index);
            }
        }

        if (playerCtrl != null)
        {
            playerCtrl.psFireMuzzle = skins[skinIndex].muzzle;
            playerCtrl.currentMGShipSkin = skins[skinIndex];
        }
    }

    public void PlayIntro()
    {
        if (skins[skinIndex].anim != null)
        {
            // Sets the chosen skin's animator speed to 1.
            skins[skinIndex].anim.speed = 1;
        }
    }

    public void Explode()
    {
        skins[skinIndex].Explode();
    }

    // Update is called once per frame
    void Update()
    {
    }

    float previous;
    float curVel;
    float maxVel = 10f;
}
