/*
 * Runs the two in-match boosters, a bomb and a timed shield, and the buttons that offer them.
 * ShowItem places a button for each booster still flagged active in ItemManager. BoomClick and
 * InviClick consume a booster, record quest and achievement progress, and start coroutines that
 * apply and then end the effect. The static ItemManager.isInvi flag is raised while an effect runs
 * and makes ShowItem do nothing. checkShow decides whether the time scale is set back to
 * ItemManager.rate_Slow_Motion when an effect ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemInGamePlay : Singleton<ItemInGamePlay>
{
    public GameObject objBoom, objInvisiable, objShied;
    bool checkClick;
    /// <summary>
    /// Set true by ShowItem and false by HiddenItem; the ending coroutines read it before changing
    /// Time.timeScale.
    /// </summary>
    bool checkShow;
    void Start()
    {
        ShowItem();
    }
    /// <summary>
    /// isInvi is static, so it would outlive this object, for example if this object is destroyed
    /// mid-shield and its coroutines stop before clearing it.
    /// </summary>
    void OnDestroy()
    {
        ItemManager.isInvi = false;
    }

    public void BoomClick()
    {
        Debug.Log("Bomb");
        DailyQuestManager.UpdateData(1, TypeDailyQuest.OTHER, (int)TypeDataQuestOther.booster);

        // Clearing the flag stops ShowItem from offering the bomb again.
        ItemManager.activeBoom = false;
        AchivermentManager.coutBoosterUse++;
        Singleton<AchivermentManager>.Instance.UpdateData();
        // Raised so ShowItem does nothing while the bomb plays; EndBoom sets it again when the
        // bomb ends.
        ItemManager.isInvi = true;
        Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_BOMB);
        UIGameplay.instance.mCamera.ShakeCamera();
        // Thirty explosion effects, each spawned after a random 0 to 1.5 s delay.
        for (int i = 0; i < 30; i++)
        {
            StartCoroutine(CreateBoom(Random.Range(0f, 1.5f)));
        }
        // Targets are collected once at click time; anything spawned afterwards is not hit. Each
        // target takes damage after its own random 0 to 1 s delay.
        Enemy[] ene = FindObjectsOfType<Enemy>();
        Stone[] stones = FindObjectsOfType<Stone>();
        for (int i = 0; i < ene.Length; i++)
        {
            StartCoroutine(DestroyEnemy(Random.Range(0f, 1f), ene[i]));
        }

        for (int i = 0; i < stones.Length; i++)
        {
            StartCoroutine(DestroyStone(Random.Range(0f, 1f), stones[i]));
        }

        // HiddenItem sets checkShow to false, so it is set back to true afterwards for EndBoom to
        // restore the time scale.
        HiddenItem();
        checkShow = true;
        StartCoroutine(EndBoom());
    }
    IEnumerator DestroyEnemy(float delayTime, Enemy ene)
    {
        yield return new WaitForSeconds(delayTime);
        // Example: with cardOwned 3 the percent becomes 5 + 1 + 3 = 9.
        float bossDamagePercent = 5; //5%
        int cardOwned = DecodeData.Get(GAMESTATE.CARD_SHEILD_TIME, 0);
        if (cardOwned != 0)
        {
            bossDamagePercent += 1 + cardOwned;
        }

        ene.TakeDamageByLazer(1000, bossDamagePercent);
    }
    IEnumerator DestroyStone(float delayTime, Stone stone)
    {
        yield return new WaitForSeconds(delayTime);
        stone.TakeDamageByLaser(1000);
    }
    IEnumerator CreateBoom(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        PoolUtils.Spawn("Explosion", new Vector3(Random.Range(-3.4f, 3.4f), Random.Range(-4f, 6f), 0f), Quaternion.identity);
    }
    /// <summary>
    /// The 2 s wait outlasts the longest explosion delay (1.5 s) and damage delay (1 s). isInvi
    /// then follows the shield's active state, so a bomb ending during a shield does not clear it.
    /// </summary>
    IEnumerator EndBoom()
    {
        yield return new WaitForSeconds(2f);

        if (checkShow)
        {
            Time.timeScale = ItemManager.rate_Slow_Motion;
        }
        ItemManager.isInvi = objShied.activeSelf;

        ShowItem();
    }
    public void InviClick()
    {
        Debug.Log("Shield");
        DailyQuestManager.UpdateData(1, TypeDailyQuest.OTHER, (int)TypeDataQuestOther.booster);
        ItemManager.activeInvi = false;
        AchivermentManager.coutBoosterUse++;
        Singleton<AchivermentManager>.Instance.UpdateData();
        objShied.SetActive(true);
        ItemManager.isInvi = true;
        StartCoroutine(StartInvi());
    }

    IEnumerator StartInvi()
    {
        // Example: with cardOwned 2 the shield lasts 10 + 2*2 = 14 s; DownTimeShield receives the
        // duration only when a card is owned.
        float delayShield = 10;
        int cardOwned = DecodeData.Get(GAMESTATE.CARD_SHEILD_TIME, 0);
        if (cardOwned != 0)
        {
            delayShield += cardOwned * 2;

            DownTimeShield downTimeShield = gameObject.GetComponentInChildren<DownTimeShield>();
            if (downTimeShield != null)
            {
                downTimeShield.timeShield = delayShield;
            }
        }

        yield return new WaitForSeconds(delayShield);
        ItemManager.isInvi = false;
        objShied.SetActive(false);
        if (checkShow)
        {
            Time.timeScale = ItemManager.rate_Slow_Motion;
        }
    }

    /// <summary>
    /// checkShow is set even when the method returns early. No button is shown while an effect runs
    /// or while Time.timeScale is exactly 1.
    /// </summary>
    public void ShowItem()
    {
        checkShow = true;
        if (ItemManager.isInvi) return;
        if (Time.timeScale == 1f)
        {
            return;
        }
        int count = 0;
        if (ItemManager.activeBoom)
        {
            objBoom.SetActive(true);
            count += 1;
        }
        if (ItemManager.activeInvi)
        {
            objInvisiable.SetActive(true);
            count += 1;
        }
        if (count == 0)
        {
            return;
        }
        // With one booster, both buttons are centred, and only the active one is visible.
        if (count == 1)
        {
            objBoom.transform.localPosition = new Vector3(0, 150f, 0f);
            objInvisiable.transform.localPosition = new Vector3(0f, 150f, 0f);
            return;
        }
        objBoom.transform.localPosition = new Vector3(-150f, 150f, 0f);
        objInvisiable.transform.localPosition = new Vector3(150f, 150f, 0f);

        // Near a screen edge one button is pulled to the centre. Example: parent x of -2.5 puts
        // the bomb at (0,150) and the shield at (150,150).
        if (transform.parent.position.x <= -2.1f)
        {
            objBoom.transform.localPosition = new Vector3(0, 150f, 0f);
        }
        if (transform.parent.position.x >= 2.1f)
        {
            objInvisiable.transform.localPosition = new Vector3(0f, 150f, 0f);
        }
    }
    /// <summary>
    /// Hides both buttons and lets the ending coroutines skip restoring the time scale until
    /// ShowItem runs again.
    /// </summary>
    public void HiddenItem()
    {
        checkShow = false;
        objBoom.SetActive(false);
        objInvisiable.SetActive(false);
    }
}
