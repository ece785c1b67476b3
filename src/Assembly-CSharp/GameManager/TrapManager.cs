using System.Collections;
using DG.Tweening;
using UnityEngine;

// The traps of a drone special mission (GameManager turns it on for that mode): while the game is on, a trap from the
// pool falls across the screen every delaySpawn seconds, at a random place, and goes back to the pool at the bottom.
public class TrapManager : MonoBehaviour
{
    public string trapName = "Rock";
    public float delaySpawn = 3f;
    public float timeFall = 4f;
    public float minX = -3f;
    public float maxX = 3f;
    public float startY = 7f;
    public float endY = -7f;

    void OnEnable()
    {
        StartCoroutine(SpawnTraps());
    }

    IEnumerator SpawnTraps()
    {
        // Made once, so a later change to delaySpawn does not affect a running loop.
        WaitForSeconds wait = new WaitForSeconds(delaySpawn);
        while (true)
        {
            yield return wait;
            // The timer keeps ticking while not playing; a tick that falls in pause spawns nothing
            // and is not made up.
            if (GameManager.state == GameManager.State.Playing)
            {
                // The float Random.Range can return maxX itself.
                Transform trap = PoolUtils.Spawn(trapName, new Vector3(Random.Range(minX, maxX), startY, 0f), Quaternion.identity);
                trap.DOMoveY(endY, timeFall).SetEase(Ease.Linear).OnComplete(() =>
                {
                    PoolUtils.Despawn(trap);
                });
            }
        }
    }
}
