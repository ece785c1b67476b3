/*
 * Spawns a pooled ship at this spawner's position and can hide a marker object when it does.
 */
using UnityEngine;

public class MGSimpleSpawner : MonoBehaviour
{
	public GameObject disableOnSpawn;

	public GameObject prefabShip;

	public MGEnemy Spawn()
	{
		MGEnemy ship = PoolUtils.Spawn(prefabShip.transform, base.transform.position, Quaternion.identity).GetComponentInChildren<MGEnemy>();
		// The enemy is found among the spawned object's children, so it is moved onto the spawn
		// point as well.
		ship.transform.position = base.transform.position;
		if (disableOnSpawn != null)
		{
			disableOnSpawn.SetActive(value: false);
		}
		return ship;
	}
}
