using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Runs a level's waves, one after the other. A wave is an object of the level, kept inactive: when its turn comes a copy
// of it is made and its groups (SpawnEnemy) start; the ships placed in it (a boss, inside an object of its own) come with
// it. The wave is cleared once every group has spawned all its enemies, none of them is alive (SpawnEnemy.count) and the
// placed ships are gone; then the copy goes. A wave with a boss shows the boss's name (NameBossView). A next wave waits
// for the game to be on (not while the player is down).
// A campaign level (and a boss, event or special one) starts on its own, from its prefab; its last wave cleared, it sets
// GameManager.state to WaitWin. Endless play (endless, tournament) starts from GameManager: StartEndless from wave 1,
// StartLastEndless from the wave of the run saved in pause. Its waves go round the level's waves without end; each boss
// is the next campaign boss (idBossEndless, its campaign level), kept once passed; endless (not tournament) play ends won
// at the last milestone.
public class LevelManager : SingletonGame<LevelManager>
{
    public static int idBossEndless;

    public List<GameObject> waves;
    public float delayStart = 2f;
    public float delayNextWave = 1f;

    private int wave;
    private bool isEndless;

    void Start()
    {
        if (!GameManager.Instance.endless)
        {
            StartCoroutine(RunWaves(1));
        }
    }

    // The wave being played, from 1.
    public int GetWave()
    {
        return wave;
    }

    // The number of waves the level holds.
    public int GetNumOfWave()
    {
        return waves.Count;
    }

    public void StartEndless()
    {
        isEndless = true;
        EndlessLevelGenerator.Instance.NewEndless();
        StartCoroutine(RunWaves(1));
    }

    public void StartLastEndless()
    {
        isEndless = true;
        StartCoroutine(RunWaves(EndlessLevelGenerator.Instance.LoadEndless()));
    }

    IEnumerator RunWaves(int firstWave)
    {
        wave = firstWave;
        yield return new WaitForSeconds(delayStart);
        // In endless play only the milestone exit below leaves this loop; tournament runs go on
        // until stopped from outside.
        while (isEndless || wave <= waves.Count)
        {
            yield return new WaitUntil(() => GameManager.state == GameManager.State.Playing);
            // The templates repeat: with 5 waves in the level, wave 7 plays template index (7 - 1)
            // % 5 = 1.
            yield return StartCoroutine(RunWave(waves[(wave - 1) % waves.Count]));
            // The milestone ends only Endless mode; a tournament run passes it and keeps going.
            if (isEndless && wave == EndlessLevelGenerator.WAVES_PER_MILESTONE * EndlessLevelGenerator.MAX_MILESTONE
                && GameManager.Instance.GetGameMode() == GamePlayMode.Endless)
            {
                EndlessLevelGenerator.SaveHighestWave(wave);
                GameManager.Instance.ShowEndLessStageWin();
                yield break;
            }
            // A campaign level's last wave leaves here, without the delayNextWave wait.
            if (!isEndless && wave == waves.Count)
            {
                break;
            }
            wave++;
            yield return new WaitForSeconds(delayNextWave);
        }
        // This waits again, so WaitWin is never set while the player is down.
        yield return new WaitUntil(() => GameManager.state == GameManager.State.Playing);
        GameManager.state = GameManager.State.WaitWin;
    }

    IEnumerator RunWave(GameObject template)
    {
        // The count is reset before the copy goes active, so this wave's enemies count from zero.
        SpawnEnemy.count = 0;
        GameObject waveObj = Instantiate(template, template.transform.parent);
        // (true) is needed because a copy of an inactive template is inactive too.
        SpawnEnemy[] groups = waveObj.GetComponentsInChildren<SpawnEnemy>(true);
        Enemy[] ships = waveObj.GetComponentsInChildren<Enemy>(true);
        bool hasBoss = false;
        foreach (Enemy ship in ships)
        {
            hasBoss |= ship.boss;
        }
        if (hasBoss && isEndless)
        {
            // With 2 bosses passed, the next is 4 × 3 = 12; ShowBossName divides by 4 again,
            // giving 3.
            idBossEndless = 4 * (EndlessLevelGenerator.Instance.PassedBosses.Count + 1);
        }
        if (EnemyAttackDesign.instance != null)
        {
            EnemyAttackDesign.instance.SetInfoNextWave();
        }
        // idBossEndless is set before the copy goes active and before the boss name is read from
        // it.
        waveObj.SetActive(true);
        if (hasBoss)
        {
            ShowBossName();
        }
        foreach (SpawnEnemy group in groups)
        {
            group.StartSpawn();
        }

        List<Enemy> shipsLeft = new List<Enemy>(ships);
        // The placed ships that counted themselves (those moving about): a boss, or a ship destroyed on its death, is
        // gone without taking itself off the count.
        HashSet<Enemy> shipsCounted = new HashSet<Enemy>();
        while (true)
        {
            // The list is walked backwards, so RemoveAt leaves the indices still to visit in
            // place.
            for (int i = shipsLeft.Count - 1; i >= 0; i--)
            {
                Enemy ship = shipsLeft[i];
                // A destroyed Unity object compares equal to null, so this catches destroyed ships
                // and deactivated ones alike.
                if (ship == null || !ship.gameObject.activeInHierarchy)
                {
                    shipsLeft.RemoveAt(i);
                    // Remove is false for a ship that never counted itself, so only ships added
                    // below lower the count.
                    if (shipsCounted.Remove(ship))
                    {
                        SpawnEnemy.count--;
                    }
                }
                else if (ship.bossMove != null && !ship.isLucky)
                {
                    shipsCounted.Add(ship);
                }
            }
            // All three must hold in the same frame: a group still spawning keeps the wave open
            // even at count 0.
            if (shipsLeft.Count == 0 && SpawnEnemy.count <= 0 && AllSpawned(groups))
            {
                break;
            }
            yield return null;
        }
        Destroy(waveObj);
        if (hasBoss && isEndless)
        {
            // The boss is added only once its wave is cleared, so the next boss wave moves on to
            // the following boss.
            EndlessLevelGenerator.Instance.PassedBosses.Add(idBossEndless);
        }
    }

    bool AllSpawned(SpawnEnemy[] groups)
    {
        foreach (SpawnEnemy group in groups)
        {
            if (!group.IsDone)
            {
                return false;
            }
        }
        return true;
    }

    void ShowBossName()
    {
        // Both ids divide by 4 into the boss shown: endless uses the boss's campaign level,
        // campaign the current level.
        int levelBoss = isEndless ? idBossEndless : GameManager.levelScene;
        int type = GameManager.Instance.bossCampaign ? GameManager.difficultLevelBoss : GameManager.difficultLevelCampaign + 1;
        Singleton<NameBossView>.Instance.Show(levelBoss / 4, type);
    }
}
