using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One group of a wave: it spawns its enemies from the pool, one every delaySpawn seconds, at the start of its path;
// each flies the path to its own place (one enemy a place), arriving after timeFly, and there starts its attack, if it
// rolled one. count is the number of the running wave's enemies alive: a spawn adds one (a lucky ship none), an enemy's
// death (Enemy.Des) takes it off, and a boss moving about (BossMove) counts itself.
public class SpawnEnemy : MonoBehaviour
{
    public static int count;

    public string enemyName = "EnemyNew";
    public EnemyFlyPath path;
    public List<Transform> listPos;
    public float delaySpawn = 0.2f;
    public float timeFly = 2f;

    [Header("Enemy")]
    public int hp = 10;
    public int percentDrop = 5;
    public int point = 10;
    public float delayFireStart = 1f;
    public float speedBullet = 3f;
    public bool isFire = true;
    public bool isLoop = true;
    public float timeLoop = 4f;
    public bool isShield;
    public float timeDelayShield = 3f;
    public bool isFrozenAttack;
    public int typeEnemy;
    public float randomTimeShot = 1f;

    public bool IsDone { get; private set; }

    public void StartSpawn()
    {
        IsDone = false;
        StartCoroutine(Spawn());
    }

    IEnumerator Spawn()
    {
        WaitForSeconds wait = new WaitForSeconds(delaySpawn);
        for (int i = 0; i < listPos.Count; i++)
        {
            SpawnOne(listPos[i]);
            yield return wait;
        }
        IsDone = true;
    }

    void SpawnOne(Transform place)
    {
        List<Transform> points = path.listTrans;
        Vector3[] flyPath = new Vector3[points.Count];
        for (int i = 1; i < points.Count; i++)
        {
            flyPath[i - 1] = points[i].position;
        }
        flyPath[points.Count - 1] = place.position;

        Enemy enemy = PoolUtils.Spawn<Enemy>(enemyName, points[0].position, Quaternion.identity);
        if (!enemy.isLucky) count++;
        enemy.SetInfo(hp, percentDrop, point, delayFireStart, speedBullet, isFire, isLoop, timeLoop, isShield, timeDelayShield, isFrozenAttack, typeEnemy, randomTimeShot);
        enemy.StartNew(timeFly);
        enemy.GetComponent<EnemyFly>().Fly(flyPath, timeFly, () =>
        {
            Arrive(enemy, place);
        });
    }

    // An attack leaves the place and comes back to it: the place is marked by the enemy's posReturn, left in the level
    // there (Enemy.Des takes it back).
    void Arrive(Enemy enemy, Transform place)
    {
        if (enemy.isFast || enemy.isTeleAttack || enemy.isFlyAttack)
        {
            enemy.posReturn.SetParent(transform.root);
            enemy.posReturn.position = place.position;
        }
        if (enemy.isFast)
        {
            enemy.StartFastAttack();
        }
        else if (enemy.isTeleAttack)
        {
            enemy.StartTeleAttack();
        }
        else if (enemy.isFlyAttack)
        {
            enemy.StartFlyAttack();
        }
    }
}
