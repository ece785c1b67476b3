/*
 * Handles a lucky bonus drop. On each enable it rolls one of eleven reward types, sets its sprite
 * and scale, and throws it upward with an impulse. When the player touches it, it homes in for 0.5
 * s; then WaitCollect grants the reward, shows a talk popup and despawns it. An uncollected drop
 * is despawned below y = -10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class ItemLuckyController : MonoBehaviour
{
    public SpriteRenderer sprBonus;
    public List<Sprite> listSprLucky;
    public List<float> scaleItem;
    public int typeLucky;
    Transform mTrans, sprTrans;
    Rigidbody2D rBody;
    GameObject playerObj;
    float speed = 5f;
    Vector3 posJump;
    bool isMoveToPlayer, isDone;
    WaitForSeconds waitCollect;
    int randomLucky;
    /// <summary>
    /// Caches components in Awake so that OnEnable, which runs after Awake on each enable, can use
    /// them.
    /// </summary>
    void Awake()
    {
        sprTrans = sprBonus.GetComponent<Transform>();
        waitCollect = new WaitForSeconds(0.5f);
        rBody = GetComponent<Rigidbody2D>();
        mTrans = gameObject.transform;
    }

    void Start()
    {
        playerObj = GameManager.Instance.player;
    }

    void OnEnable()
    {
        // A roll of 0 to 99 maps to these odds: gold 35%, gun level 13%, power, shield,
        // invisibility and bomb 10% each, crystal 7%, normal chest 2%, and epic chest, ticket and
        // piece 1% each.
        randomLucky = UnityEngine.Random.Range(0, 100);
        if (randomLucky < 35)
        {
            typeLucky = 0;//gold
        }
        else if (randomLucky >= 35 && randomLucky < 48)
        {
            typeLucky = 1;//lv gun
        }
        else if (randomLucky >= 48 && randomLucky < 58)
        {
            typeLucky = 2;//Power
        }
        else if (randomLucky >= 58 && randomLucky < 68)
        {
            typeLucky = 3;//shield
        }
        else if (randomLucky >= 68 && randomLucky < 78)
        {
            typeLucky = 4;//invi
        }
        else if (randomLucky >= 78 && randomLucky < 88)
        {
            typeLucky = 5;//boom
        }
        else if (randomLucky >= 88 && randomLucky < 95)
        {
            typeLucky = 6;//Crystal
        }
        else if (randomLucky >= 95 && randomLucky < 97)
        {
            typeLucky = 7;// Normal Chest
        }
        else if (randomLucky == 97)
        {
            typeLucky = 8;// Epic Chest
        }
        else if (randomLucky == 98)
        {
            typeLucky = 9;// Ticket ( mini ship )
        }
        else
        {
            typeLucky = 10;// Piece ( mini ship )
        }
        // Both lists are indexed by typeLucky, so each needs at least eleven entries in this
        // order.
        sprBonus.sprite = listSprLucky[typeLucky];
        sprTrans.localScale = new Vector3(scaleItem[typeLucky], scaleItem[typeLucky], 1);
        // Near either side edge the horizontal kick points only inward, keeping the drop on
        // screen. The impulse is posJump times 5, so the upward push is 3.5.
        if (mTrans.position.x >= 2.7f)
        {
            posJump.Set(UnityEngine.Random.Range(-0.2f, 0), 0.7f, 1f);
        }
        else if (mTrans.position.x <= -2.7f)
        {
            posJump.Set(UnityEngine.Random.Range(0, 0.2f), 0.7f, 1f);
        }
        else
        {
            posJump.Set(UnityEngine.Random.Range(-0.2f, 0.2f), 0.7f, 1f);
        }
        isDone = false;
        isMoveToPlayer = false;
        rBody.AddForce(posJump * speed, ForceMode2D.Impulse);

    }



    /// <summary>
    /// Only the first player contact counts; later contacts are ignored until OnEnable clears
    /// isMoveToPlayer.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.CompareTag("Player") && !isMoveToPlayer)
        {
            isDone = false;
            isMoveToPlayer = true;
        }

    }


    void Update()
    {
        if (isMoveToPlayer == false)
        {
            if (mTrans.position.y <= -10f)
            {
                PoolUtils.Despawn(mTrans);
            }
        }
        else
        {
            if (playerObj != null)
            {
                // Starts a new tween toward the player's current position every frame, so the item
                // follows a moving player.
                mTrans.DOMove(playerObj.transform.position, 0.5f).SetEase(Ease.InBack);
                if (!isDone)
                {
                    StartCoroutine(WaitCollect());
                    isDone = true;
                }
            }

        }
    }

    /// <summary>
    /// Runs once per pickup, guarded by isDone. valueItem is the amount passed to the popup: the
    /// gold sum, or 1 for every other type.
    /// </summary>
    IEnumerator WaitCollect()
    {

        yield return waitCollect;
        Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_COIN);
		playerObj.GetComponent<Player> ().SpawEffectTakeBonus ();
        int valueItem = 0;
        switch (typeLucky)
        {
            case 0:
                // Integer division rounds down to whole hundreds: a roll of 1379 gives 1300, so
                // the results run from 500 to 2000 in steps of 100.
                int randomGold = UnityEngine.Random.Range(500, 2001) / 100 * 100;//500 -> 2000
                Debug.Log("randomGold:"+ randomGold);
                Singleton<GoldInapp>.Instance.UpdateGold(randomGold, CollectGold.LuckyBonus);
                valueItem = randomGold;
                break;
            case 1:
                playerObj.GetComponent<PlayerController>().LevelBullUp(1);
                if (PowerController.Instance != null)
                {
                    PowerController.Instance.UpdateText();
                }
                valueItem = 1;
                break;
            case 2:
                playerObj.GetComponent<Player>().SuperPower();
                if (PowerController.Instance != null)
                {
                    PowerController.Instance.UpdateText();
                }
                valueItem = 1; 
                break;
            case 3:
                // Shield sets the ItemManager life flag and shows the player's safe zone at once;
                // invisibility and bomb only set ItemManager flags.
                ItemManager.life = true;
                playerObj.GetComponent<Player>().safeZone.SetActive(true);
                valueItem = 1;
                break;
            case 4:
                ItemManager.activeInvi = true;
                valueItem = 1;
                break;
            case 5:
                ItemManager.activeBoom = true;
                valueItem = 1;
                break;
            case 6:
                Singleton<GoldInapp>.Instance.UpdateCrystal(1, CollectCrystal.LuckyBonus);
                valueItem = 1;
                break;
            case 7:
                Singleton<ItemManager>.Instance.AddNormalChest(1);
                valueItem = 1;
                break;
            case 8:
                Singleton<ItemManager>.Instance.AddEpicChest(1);
                valueItem = 1;
                break;
            case 9:
                Singleton<ItemManager>.Instance.SetTicketMiniship(1);
                valueItem = 1;
                break;
             case 10:
                Singleton<ItemManager>.Instance.AddPiece(1);
                valueItem = 1;
                break;
        }
        UIShipTalk.instance.ShowTalk(typeLucky, valueItem);
        PoolUtils.Despawn(mTrans);
    }

}
