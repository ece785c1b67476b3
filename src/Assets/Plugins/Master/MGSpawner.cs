/*
 * Keeps spawning enemies at a fixed gap while the component is enabled, with an alive-count cap
 * and a timed pause after a death. It tracks what it spawned and kills all of those ships when
 * disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MGSpawner : MGSimpleSpawner
{
    public float spawnDelay;

    public MGBossController owner;

    public MGTweener[] spawnTweens;

    public ParticleSystem spawnEffect;

    public List<MGEnemy> spawnedShips;

    public bool loop = true;

    public float gap = 2f;

    public int maxShipCount = 10;

    bool isFirstSpawn = true;

    public float healthMult = 1f;

    public float deathPenalty = 5f;

    /// <summary>
    /// A value of -1 or less means no pause is running. A positive value is the number of seconds
    /// left before spawning may resume.
    /// </summary>
    float currentDeathPenalty = -1f;

    public void ApplyDeathPenalty()
    {
        // Starts the pause only when the field is nearly full. For example, with a cap of 10 and 9
        // ships alive, spawning stops for 5 seconds. A cap of 0 never starts the pause.
        if (maxShipCount > 0 && GetAliveShipCount() >= maxShipCount - 1)
        {
            currentDeathPenalty = deathPenalty;
        }
    }

    private void Update()
    {
        if (currentDeathPenalty > 0)
        {
            currentDeathPenalty -= Time.deltaTime;
        }
    }

    private void OnEnable()
    {
        currentDeathPenalty = -1;
        StartSpawning();
    }

    public void StartSpawning()
    {
        spawnedShips = new List<MGEnemy>();
        isFirstSpawn = true;
        StartCoroutine(_Spawn());
    }

    /// <summary>
    /// Each pass spawns at most one ship, then, if looping, starts a new pass after the gap. A
    /// blocked pass retries every 0.5 s. A cap of 0 means no limit.
    /// </summary>
    private IEnumerator _Spawn()
    {
        if (currentDeathPenalty <= 0 && (maxShipCount == 0 || GetAliveShipCount() < maxShipCount))
        {
            // The start delay applies only to the first spawn after StartSpawning.
            if (isFirstSpawn && spawnDelay > 0)
            {
                yield return new WaitForSeconds(spawnDelay);
            }
            isFirstSpawn = false;

            foreach (MGTweener t in spawnTweens)
            {
                t.PlayForward();
            }

            if (spawnEffect != null)
            {
                spawnEffect.Play(true);
            }

            var e = Spawn();
            e.parentSpawner = this;
            if (owner != null)
            {
                MGHealer healer = e.GetComponent<MGHealer>();
                if (healer != null)
                {
                    healer.targetShip = owner;
                }
            }
            e.SetHealthMult(healthMult);
            // Pooled objects can come back as the same instance, so the list is guarded against
            // holding it twice.
            if (!spawnedShips.Contains(e))
            {
                spawnedShips.Add(e);
            }

            if (loop)
            {
                yield return new WaitForSeconds(gap);
                StartCoroutine(_Spawn());
            }
        }
        else
        {
            if (loop)
            {
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(_Spawn());
            }
        }
    }

    /// <summary>
    /// Also removes destroyed entries as it goes. It walks the list backward, so RemoveAt doesn't
    /// skip the next item. Only ships with health above zero are counted.
    /// </summary>
    public int GetAliveShipCount()
    {
        int count = 0;
        for (int i = spawnedShips.Count - 1; i >= 0; i--)
        {
            if (spawnedShips[i] == null)
            {
                spawnedShips.RemoveAt(i);
            }
            else if (spawnedShips[i].health > 0)
            {
                count++;
            }
        }

        return count;
    }

    private void OnDisable()
    {
        // Spawn loops stop first. Then each ship still tracked is forced to zero health and
        // checked for death, and the list is reset.
        StopAllCoroutines();
        foreach (MGEnemy ship in spawnedShips)
        {
            if (ship != null)
            {
                ship.health = 0;
                ship.CheckDie();
            }
        }

        spawnedShips = new List<MGEnemy>();
    }
}
