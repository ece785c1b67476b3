// Stand-in for the PoolManager asset (PathologicalGames), not served by any registry: called members only.
// Spawn reuses a despawned (inactive) instance of the prefab before it instantiates a new one; Despawn
// deactivates the instance and keeps it for reuse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PoolManager
{
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

/// <summary>The SpawnPools by name; each SpawnPool adds itself when it awakes and leaves when destroyed.</summary>
public sealed class SpawnPoolsDict
{
    readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

    public SpawnPool this[string key]
    {
        get
        {
            if (pools.TryGetValue(key, out SpawnPool pool) && pool != null) return pool;
            throw new KeyNotFoundException($"A Pool with the name '{key}' not found. Pools=[{string.Join(", ", Names())}]");
        }
    }

    IEnumerable<string> Names() => pools.Where(p => p.Value != null).Select(p => p.Key);

    internal void Add(SpawnPool pool)
    {
        if (pools.TryGetValue(pool.poolName, out SpawnPool other) && other != null && other != pool)
        {
            Debug.LogError($"A pool with the name '{pool.poolName}' already exists. This, and future calls to it, will be ignored.");
            return;
        }
        pools[pool.poolName] = pool;
    }

    internal void Remove(SpawnPool pool)
    {
        if (pools.TryGetValue(pool.poolName, out SpawnPool other) && ReferenceEquals(other, pool)) pools.Remove(pool.poolName);
    }
}

public class SpawnPool : MonoBehaviour
{
    /// <summary>Left empty, the pool takes its GameObject's name less "Pool" and "(Clone)", as the asset does.</summary>
    public string poolName = "";

    readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
    readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

    void Awake()
    {
        if (poolName == "") poolName = name.Replace("Pool", "").Replace("(Clone)", "");
        PoolManager.Pools.Add(this);
    }

    void OnDestroy() => PoolManager.Pools.Remove(this);

    public void CreatePrefabPool(PrefabPool prefabPool)
    {
        if (prefabPools.Any(p => p.prefab == prefabPool.prefab))
            throw new Exception($"Prefab '{prefabPool.prefab.name}' is already in SpawnPool '{poolName}'. " +
                "Prefabs can be in more than 1 SpawnPool but cannot be in the same SpawnPool twice.");
        prefabPools.Add(prefabPool);
        prefabs[prefabPool.prefab.name] = prefabPool.prefab;
    }

    /// <summary>
    /// Unlike the asset, which sends OnSpawned to each instance it spawns and OnDespawned to each
    /// it despawns, this stub sends neither.
    /// </summary>
    public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
    {
        PrefabPool prefabPool = prefabPools.FirstOrDefault(p => p.prefab == prefab);
        if (prefabPool == null)
        {
            prefabPool = new PrefabPool(prefab);
            CreatePrefabPool(prefabPool);
        }
        Transform inst = prefabPool.SpawnInstance(pos, rot);
        if (inst.parent != transform) inst.parent = transform;
        return inst;
    }

    /// <summary>By the name of a prefab pooled here, or else of a prefab Resources.Load serves.</summary>
    public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
    {
        // The asset throws for a name not pooled in this SpawnPool; this stub instead falls back
        // to Resources.Load.
        if (!prefabs.TryGetValue(prefabName, out Transform prefab) || prefab == null)
        {
            GameObject loaded = Resources.Load<GameObject>(prefabName);
            if (loaded == null)
                throw new KeyNotFoundException($"SpawnPool {poolName}: no prefab named '{prefabName}' is pooled here or in Resources.");
            prefab = prefabs[prefabName] = loaded.transform;
        }
        return Spawn(prefab, pos, rot);
    }

    public void Despawn(Transform instance)
    {
        foreach (PrefabPool prefabPool in prefabPools)
        {
            if (prefabPool.spawned.Contains(instance))
            {
                prefabPool.DespawnInstance(instance);
                return;
            }
            if (prefabPool.despawned.Contains(instance))
            {
                Debug.LogError($"SpawnPool {poolName}: {instance.name} has already been despawned. You cannot despawn something more than once!");
                return;
            }
        }
        Debug.LogError($"SpawnPool {poolName}: {instance.name} not found in SpawnPool");
    }

    /// <summary>Despawns after that many seconds, unless the instance is deactivated (despawned) before.</summary>
    public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnAfterSeconds(instance, seconds));

    IEnumerator DespawnAfterSeconds(Transform instance, float seconds)
    {
        GameObject go = instance.gameObject;
        while (seconds > 0)
        {
            yield return null;
            if (go == null || !go.activeInHierarchy) yield break;
            seconds -= Time.deltaTime;
        }
        Despawn(instance);
    }
}

/// <summary>The instances of one prefab in a SpawnPool: those spawned, and those despawned (inactive) for reuse.</summary>
[Serializable]
public class PrefabPool
{
    public Transform prefab;

    internal readonly List<Transform> spawned = new List<Transform>();
    internal readonly List<Transform> despawned = new List<Transform>();

    public PrefabPool() { }

    public PrefabPool(Transform prefab) { this.prefab = prefab; }

    /// <summary>Readies a PrefabPool set up in the inspector (prefab only) for use: no instances yet.</summary>
    public void inspectorInstanceConstructor()
    {
        spawned.Clear();
        despawned.Clear();
    }

    internal Transform SpawnInstance(Vector3 pos, Quaternion rot)
    {
        spawned.RemoveAll(t => t == null); // destroyed directly, not despawned
        despawned.RemoveAll(t => t == null);
        Transform inst;
        if (despawned.Count > 0)
        {
            inst = despawned[0];
            despawned.RemoveAt(0);
            inst.position = pos;
            inst.rotation = rot;
        }
        else
        {
            int number = spawned.Count + 1;
            inst = UnityEngine.Object.Instantiate(prefab, pos, rot);
            inst.name += number.ToString("000");
        }
        spawned.Add(inst);
        inst.gameObject.SetActive(true);
        return inst;
    }

    internal void DespawnInstance(Transform inst)
    {
        spawned.Remove(inst);
        despawned.Add(inst);
        inst.gameObject.SetActive(false);
    }
}
