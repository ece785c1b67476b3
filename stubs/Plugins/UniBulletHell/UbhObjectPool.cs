// Replacement for the UniBulletHell asset (v1.x names); not served by any registry: called members only.
// Pools bullets by prefab: a bullet is free again once inactive (released, or deactivated by the game), and is
// dropped from the pool once destroyed. Pooled bullets are children of the pool's object.
using System.Collections.Generic;
using UnityEngine;

public class UbhObjectPool : MonoBehaviour
{
    static UbhObjectPool instance;

    readonly Dictionary<int, List<GameObject>> pooled = new Dictionary<int, List<GameObject>>();

    // The scene's pool, made on first use.
    internal static UbhObjectPool Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UbhObjectPool>();
                if (instance == null) instance = new GameObject(nameof(UbhObjectPool)).AddComponent<UbhObjectPool>();
            }
            return instance;
        }
    }

    // A free pooled copy of prefab, or a new one, active at that place.
    internal GameObject GetGameObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        int key = prefab.GetInstanceID();
        if (!pooled.TryGetValue(key, out List<GameObject> goList)) pooled[key] = goList = new List<GameObject>();
        goList.RemoveAll(go => go == null);
        foreach (GameObject go in goList)
        {
            if (go.activeSelf) continue;
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
            return go;
        }
        GameObject made = Instantiate(prefab, position, rotation);
        made.transform.parent = transform;
        made.SetActive(true);
        goList.Add(made);
        return made;
    }

    internal void ReleaseGameObject(GameObject go)
    {
        go.SetActive(false);
    }
}
