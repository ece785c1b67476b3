using UnityEngine;

public static class PoolUtils
{
    public static string POOL_KEY = "Pools";
	public static T Spawn<T>( Transform transform ,Vector3 position, Quaternion rotation) where T : Component
	{
        Transform tmp = PoolManager.Pools[POOL_KEY].Spawn(transform, position, rotation);

        T component = tmp.GetComponent<T>();

        return component;
	}

    public static T Spawn<T>(string prefapName, Vector3 position, Quaternion rotation, string poolkey = null) where T : Component
	{
        if (poolkey == null)
        {
            Transform tmp = PoolManager.Pools[POOL_KEY].Spawn(prefapName, position, rotation);

            T component2 = tmp.GetComponent<T>();

            return component2;
        }
        else
        {
            Transform tmpx = PoolManager.Pools[poolkey].Spawn(prefapName, position, rotation);

            T component1 = tmpx.GetComponent<T>();

            return component1;
        }
	}
    public static Transform Spawn(string prefapName, Vector3 position, Quaternion rotation)
    {
        return PoolManager.Pools[POOL_KEY].Spawn(prefapName, position, rotation);
      
    }

    public static Transform Spawn(Transform transform, Vector3 position, Quaternion rotation)
    {
        return PoolManager.Pools[POOL_KEY].Spawn(transform,position,rotation);
    }

    public static void Despawn(Transform transform, bool resetParent = false)
    {
        if(transform.gameObject.activeSelf)
            {
        if (resetParent) transform.parent = PoolManager.Pools[POOL_KEY].transform;

        PoolManager.Pools[POOL_KEY].Despawn(transform);
            }
    }

    public static void Despawn(Transform transform, float time)
    {
        if (transform.gameObject.activeSelf)
        {
            PoolManager.Pools[POOL_KEY].Despawn(transform, time);
        }
    }
    public static void AddToPool(PrefabPool prefabPool)
    {
        PoolManager.Pools[POOL_KEY].CreatePrefabPool(prefabPool);
    }
}
