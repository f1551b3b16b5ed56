using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of effects, coins, power-ups and projectiles, the sibling of EnemyPool: every entry of
/// objectPrefabs gives one pooled copy, so a prefab listed three times has three. Copies are found
/// by their prefab's name.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public static ObjectPool instance;
    public List<GameObject> objectPrefabs = new List<GameObject>();
    public List<GameObject> pooledObjects = new List<GameObject>();
    protected GameObject containerObject;

    void Awake()
    {
        instance = this;
    }

    public void PopulateThePool()
    {
        containerObject = new GameObject("ObjectPool");
        foreach (GameObject prefab in objectPrefabs)
        {
            if (prefab != null)
            {
                PoolObject(NewObject(prefab));
            }
        }
    }

    /// <summary>
    /// A free copy, activated and unparented; when none is free, a new instance unless onlyPooled.
    /// Null for an unknown name or an empty pool with onlyPooled.
    /// </summary>
    public GameObject GetObjectForType(string objectType, bool onlyPooled)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (pooledObjects[i].name == objectType)
            {
                GameObject pooledObject = pooledObjects[i];
                pooledObjects.RemoveAt(i);
                pooledObject.transform.parent = null;
                pooledObject.SetActive(true);
                return pooledObject;
            }
        }

        if (!onlyPooled)
        {
            foreach (GameObject prefab in objectPrefabs)
            {
                if (prefab != null && prefab.name == objectType)
                {
                    return NewObject(prefab);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Deactivates obj and keeps it for the next GetObjectForType. Objects whose name matches no
    /// prefab are left as they are.
    /// </summary>
    public void PoolObject(GameObject obj)
    {
        foreach (GameObject prefab in objectPrefabs)
        {
            if (prefab != null && prefab.name == obj.name)
            {
                obj.SetActive(false);
                obj.transform.parent = containerObject.transform;
                if (!pooledObjects.Contains(obj))
                {
                    pooledObjects.Add(obj);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Instantiate appends "(Clone)"; the prefab's name is restored so the copy can be found and
    /// pooled again.
    /// </summary>
    GameObject NewObject(GameObject prefab)
    {
        GameObject obj = (GameObject)Instantiate(prefab);
        obj.name = prefab.name;
        return obj;
    }
}
