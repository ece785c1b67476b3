using UnityEngine;

public class MGSimpleSpawner : MonoBehaviour
{
	public GameObject disableOnSpawn;

	public GameObject prefabShip;

	public MGEnemy Spawn()
	{
		MGEnemy componentInChildren = PoolUtils.Spawn(prefabShip.transform, base.transform.position, Quaternion.identity).GetComponentInChildren<MGEnemy>();
		componentInChildren.transform.position = base.transform.position;
		if (disableOnSpawn != null)
		{
			disableOnSpawn.SetActive(value: false);
		}
		return componentInChildren;
	}
}
