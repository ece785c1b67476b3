/*
 * Decides which enemies break formation to fly an attack path, and how they fly it. Start picks
 * the tuning for the current mode: campaign levels come from LoadLevelDesign, while event and PvP
 * modes use formulas. SetInfoNextWave then picks this wave's path type and grouping. Each call to
 * CheckActiveFly admits one more enemy as a flyer until maxEnemyFly is reached, and hands it a
 * five-point path.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level's row from the LevelDesign JSON as parsed by LoadLevelDesign; listWave holds its
/// per-wave settings.
/// </summary>
[System.Serializable]
public class LevelDesign
{
    public int level;
    public float timeFly;
    public float speedFlyBullet;
    public float delayFlyBullet;
    public List<WaveLevel> listWave;
}

[System.Serializable]
public class WaveLevel
{
    public int wave;
    public int maxEnemyFly;
    public int maxFlyAttack;
    public int goGroup;
    public int typeFlyPath;
}

public class EnemyAttackDesign : MonoBehaviour
{
    public static EnemyAttackDesign instance;
    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// countEnemy counts the flyers admitted this wave; SetInfoNextWave resets it, and
    /// CheckActiveFly stops admitting once it reaches maxEnemyFly.
    /// </summary>
    [Header("FlyAttack")]
    [Range(0, 11)]
    public int countEnemy;
    public int maxEnemyFly;
    /// <summary>
    /// maxFlyAttack acts as a percent chance: CheckActiveFly admits an enemy when a roll from 0 to
    /// 100 is not above it, so 100 always passes.
    /// </summary>
    [Range(0, 101)]
    public int maxFlyAttack;
    public float timeDelayFly;
    public float timeFly;
    public float timeWaitNextFly;
    public float speedFlyBullet;
    public float delayFlyBullet;
    /// <summary>
    /// -1 means randomly generated points; any other value indexes the path list.
    /// </summary>
    public int typeFlyPath;
    public Vector3[] listPosPath;
    public List<EnemyFlyPath> path;
    /// <summary>
    /// Sideways copies of listPosPath for group flights: 1 and 2 are shifted left by 1 and 2 units,
    /// and 3 and 4 are shifted right by the same amounts.
    /// </summary>
    public Vector3[] listPosPath1;
    public Vector3[] listPosPath2;
    public Vector3[] listPosPath3;
    public Vector3[] listPosPath4;
    private Enemy enemy;
    private int randomFlyAttack;
    Vector3 posRandom, posNextInGroup;
    public int goGroup;
    float[] percentSpecialPVP = new float[]
    {
        0.5f,
        0.6f,
        0.7f,
        0.8f,
        0.9f,
        1.0f
    };

    float[] percentSpecialTour = new float[]
    {
        0.2f,
        0.25f,
        0.3f,
        0.35f,
        0.4f,

    };
    int percentRandom;
    private LevelDesign levelDesign;

    void Start()
    {
        listPosPath = new Vector3[5];
        listPosPath1 = new Vector3[5];
        listPosPath2 = new Vector3[5];
        listPosPath3 = new Vector3[5];
        listPosPath4 = new Vector3[5];
        // Campaign takes its tuning from the row whose level equals the current scene level; if
        // none matches, levelDesign stays the empty instance created here. This branch does not
        // call SetInfoNextWave.
        if (GameManager.Instance.isCampaign)
        {
            this.levelDesign = new LevelDesign();
            for (int i = 0; i < LoadLevelDesign.instance.listLevel.Count; i++)
            {
                if (GameManager.levelScene == LoadLevelDesign.instance.listLevel[i].level)
                {
                    this.levelDesign = LoadLevelDesign.instance.listLevel[i];
                    this.timeFly = this.levelDesign.timeFly;
                    this.speedFlyBullet = this.levelDesign.speedFlyBullet;
                    this.delayFlyBullet = this.levelDesign.delayFlyBullet;
                    this.timeWaitNextFly = Random.Range(2f, 4f);
                    break;
                }
            }
            // Higher difficulty shortens the flight and the shot delay and speeds up bullets; for
            // example, timeFly 6 becomes about 5.45 at difficulty 1 and 5 at difficulty 2.
            if (GameManager.difficultLevelCampaign == 1)
            {
                this.timeFly = this.levelDesign.timeFly / 1.1f;
                this.speedFlyBullet = this.levelDesign.speedFlyBullet * 1.1f;
                this.delayFlyBullet = this.levelDesign.delayFlyBullet / 1.1f;
            }
            else if (GameManager.difficultLevelCampaign == 2)
            {
                this.timeFly = this.levelDesign.timeFly / 1.2f;
                this.speedFlyBullet = this.levelDesign.speedFlyBullet * 1.2f;
                this.delayFlyBullet = this.levelDesign.delayFlyBullet / 1.2f;
            }
        }
        else if( GameManager.Instance.isEvent) {
            // Uses integer division on the level: at level 10 this gives 4 flyers, a 20% attack
            // chance, timeFly 6.75, bullet speed about 5.67 and bullet delay 1.5.
            maxEnemyFly = 2 + GameManager.levelScene / 5;
            maxFlyAttack = 10 + GameManager.levelScene;
            timeFly = 8f - (GameManager.levelScene / 8f);
            timeWaitNextFly = Random.Range(2f, 4f);
            speedFlyBullet = 4f + GameManager.levelScene / 6f;
            delayFlyBullet = 2f - GameManager.levelScene / 20f;
            timeDelayFly = Random.Range(0.5f, 3f);
            SetInfoNextWave();
            
        } else if (GameManager.Instance.multiPlayer || GameManager.Instance.fourPvP || GameManager.Instance.pvpTeam) {
            // Adds one more flyer every three waves, capped at 5. The active tour value, taken as
            // 1 to 6, indexes percentSpecialPVP; with 0.7 on wave 5 this gives maxFlyAttack 17,
            // timeFly about 7.14 and bullet speed 5.6.
            maxEnemyFly = 1 + LevelManager.Instance.GetWave() / 3;
				if (maxEnemyFly > 5) {
					maxEnemyFly = 5;
				}
				maxFlyAttack = 10 + (int)(percentSpecialPVP[(int)ItemManager.activeTourCP - 1] * LevelManager.Instance.GetWave() * 2);
				timeFly = 5f / percentSpecialPVP[(int)ItemManager.activeTourCP - 1];
				timeWaitNextFly = Random.Range(2f, 4f);
				speedFlyBullet = 8f * percentSpecialPVP[(int)ItemManager.activeTourCP - 1];
				delayFlyBullet = 1.5f;
				timeDelayFly = Random.Range(0.5f, 3f);
				SetInfoNextWave();	
        } 

        
        
    }
    public void SetInfoNextWave()
    {
        countEnemy = 0;
        if (GameManager.Instance.isCampaign)
        {
            // Every entry that doesn't match sets maxEnemyFly to 0, and a match then overwrites
            // it. If no entry matches, it stays 0, so no enemy flies this wave.
            for (int i = 0; i < this.levelDesign.listWave.Count; i++)
            {
                if (LevelManager.Instance.GetWave() == this.levelDesign.listWave[i].wave)
                {
                    this.typeFlyPath = this.levelDesign.listWave[i].typeFlyPath;
                    this.maxEnemyFly = this.levelDesign.listWave[i].maxEnemyFly;
                    this.maxFlyAttack = this.levelDesign.listWave[i].maxFlyAttack;
                    this.goGroup = this.levelDesign.listWave[i].goGroup;
                    break;
                }
                this.maxEnemyFly = 0;
            }
        }
        else
        {
           
            // Outside campaign, rolls of 30 to 100 (71 of 101 values) pick a random authored path
            // and the rest use random points; goGroup is 0 or 1 with equal odds.
            percentRandom = Random.Range(0, 101);
            if (percentRandom >= 30)
            {
                typeFlyPath = Random.Range(0, path.Count);
            }
            else
            {
                typeFlyPath = -1;
            }
            goGroup = Random.Range(0, 2);
        }
        if (typeFlyPath >= 0)
        {
            if (goGroup == 1)
            {
                SetPosGroup(false);
            }
        }
        else if (goGroup == 1)
        {
           
            SetPosGroup(true);
        }
    }

    /// <summary>
    /// Hides every authored path object, then fills listPosPath with points. They are either random
    /// within fixed world ranges or copied from the chosen path's transforms, which must number no
    /// more than five to fit the array.
    /// </summary>
    void SetPosGroup(bool isRandomPath)
    {
        for (int i = 0; i < path.Count; i++)
        {
            path[i].gameObject.SetActive(false);
        }
        posNextInGroup.Set(1f, 0f, 0f);
        if (isRandomPath)
        {

            posRandom.Set(Random.Range(-4f, 4f), Random.Range(0f, -3f), 0f);
            listPosPath[0] = posRandom;
            posRandom.Set(Random.Range(-4f, 4f), Random.Range(0f, -5f), 0f);
            listPosPath[1] = posRandom;
            posRandom.Set(Random.Range(-4f, 4f), Random.Range(0f, -8f), 0f);
            listPosPath[2] = posRandom;
            posRandom.Set(Random.Range(-4f, 4f), Random.Range(0f, -8f), 0f);
            listPosPath[3] = posRandom;
            posRandom.Set(Random.Range(-4f, 4f), Random.Range(0f, -8f), 0f);
            listPosPath[4] = posRandom;

        }
        else
        {
            for (int i = 0; i < path[typeFlyPath].listTrans.Count; i++)
            {
                listPosPath[i] = path[typeFlyPath].listTrans[i].position;
            }
        }

        // Rebuilds the four offset copies in place, so enemies that already hold these arrays see
        // the new points.
        for (int i = 0; i < this.listPosPath.Length; i++)
        {
            this.listPosPath1[i] = this.listPosPath[i] - posNextInGroup;
            this.listPosPath2[i] = this.listPosPath[i] - posNextInGroup - posNextInGroup;
            this.listPosPath3[i] = this.listPosPath[i] + posNextInGroup;
            this.listPosPath4[i] = this.listPosPath[i] + posNextInGroup + posNextInGroup;
        }
    }

    /// <summary>
    /// Called once per candidate enemy; isMiniEnemy first switches to fixed tuning with a certain
    /// attack chance and rebuilds the group path.
    /// </summary>
    public void CheckActiveFly( Transform enemyTrans, bool isMiniEnemy = false)
    {
        if (isMiniEnemy)
        {
            timeFly = 7f;
            timeDelayFly = 0.5f;
            timeWaitNextFly = 4;
            maxFlyAttack = 100;
            if (typeFlyPath >= 0)
            {
                if (goGroup == 1)
                {
                    SetPosGroup(false);
                }
            }
            else if (goGroup == 1)
            {
                SetPosGroup(true);
            }
        }

        if (this.countEnemy >= this.maxEnemyFly)
        {
            return;
        }
        enemy = enemyTrans.GetComponent<Enemy>();
        randomFlyAttack = Random.Range(0, 101);
        if (randomFlyAttack > maxFlyAttack)
        {
            enemy.isFlyAttack = false;
            return;
        }
        Debug.Log("Fly");
        countEnemy++;
      
        Debug.Log("countEnemy:" + countEnemy);
        enemy.isFlyAttack = true;
        // Flyers get double health and, when they carry a fly shot, this wave's bullet speed and
        // shot delay.
        enemy.hp *= 2;
        
        if (enemy.ubhShotFly != null)
        {
            enemy.ubhShotFly._BulletSpeed = speedFlyBullet;
            enemy.flyWeapon._ShotList[0]._AfterDelay = delayFlyBullet;
        }

        // Formation order alternates sides outward: the 1st flyer takes the centre path, the 2nd 1
        // unit left, the 3rd 1 right, the 4th 2 left and the 5th 2 right. A 6th keeps its own
        // posRandomFly. These arrays are shared, not copied.
        if (goGroup == 1)
        {
            switch (this.countEnemy)
            {
                case 1:
                    enemy.posRandomFly = this.listPosPath;
                    Debug.Log("listPosPath:" + listPosPath[0]);
                    break;

                case 2:
                    enemy.posRandomFly = this.listPosPath1;
                    break;
                case 3:
                    enemy.posRandomFly = this.listPosPath3;
                    break;
                case 4:
                    enemy.posRandomFly = this.listPosPath2;
                    break;
                case 5:
                    enemy.posRandomFly = this.listPosPath4;
                    break;
                default:
                    break;
            }
            Debug.Log("Fly1");
        }
        else {
            // Each single flyer starts 0.2 s later than the one before, which staggers their
            // take-off.
            timeDelayFly += 0.2f;
            Debug.Log("Fly2");
            if (typeFlyPath < 0)
            {

                // Random points are relative to this enemy's height and are written into its own
                // posRandomFly, which must hold at least five entries.
                posRandom.Set(Random.Range(-4f, 4f), enemyTrans.position.y + Random.Range(0f, -3f), 0f);
                enemy.posRandomFly[0] = posRandom;
                posRandom.Set(Random.Range(-4f, 4f), enemyTrans.position.y + Random.Range(0f, -5f), 0f);
                enemy.posRandomFly[1] = posRandom;
                posRandom.Set(Random.Range(-4f, 4f), enemyTrans.position.y + Random.Range(0f, -9f), 0f);
                enemy.posRandomFly[2] = posRandom;
                posRandom.Set(Random.Range(-4f, 4f), enemyTrans.position.y + Random.Range(0f, -9f), 0f);
                enemy.posRandomFly[3] = posRandom;
                posRandom.Set(Random.Range(-4f, 4f), enemyTrans.position.y + Random.Range(0f, -9f), 0f);
                enemy.posRandomFly[4] = posRandom;
                Debug.Log("enemy.posRandomFly[4]:" + enemy.posRandomFly[4]);
            }
            else
            {
                for (int i = 0; i < path[typeFlyPath].listTrans.Count; i++)
                {
                    enemy.posRandomFly[i] = path[typeFlyPath].listTrans[i].position;
                }
            }


        }

        enemy.delayFly = this.timeDelayFly;
    }
}
