/*
 * Keeps pools of inactive enemy objects, one list per configured prefab entry, in the same order
 * as enemyPoolItems. PopulateThePool must run before GetObjectForType or PoolObject, because it
 * creates the container object and the per-entry lists they both use. Objects find their entry by
 * name: each instance is given its prefab's name, so returning an object finds its list by
 * comparing names. Taking an object detaches and activates it, while pooling it deactivates it and
 * parents it under the container.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EnemyPoolItem
{
    public GameObject prefab;
    public bool isBoss;
    public int amount = 3;
}

public class EnemyPool : MonoBehaviour
{
    public static EnemyPool instance;
    public List<EnemyPoolItem> enemyPoolItems;
    /// <summary>
    /// Parallel to enemyPoolItems: index i holds the idle instances for enemyPoolItems[i].
    /// </summary>
    public List<GameObject>[] enemyObjects;
    public int defaultBufferAmount = 3;
    protected GameObject containerObject;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    public void PopulateThePool()
    {
        containerObject = new GameObject("EnemyPool");

        // Sized to the item count so each index matches its entry in enemyPoolItems.
        enemyObjects = new List<GameObject>[enemyPoolItems.Count];

        int i = 0;
        foreach (EnemyPoolItem item in enemyPoolItems)
        {
            enemyObjects[i] = new List<GameObject>();
            // With amount 3, three instances are made and pooled; an amount of zero or less, or a
            // null prefab, leaves the list empty.
            for (int n = item.amount, j = 0; j < n; j++)
            {
                if (item.prefab != null)
                {
                    GameObject obj = (GameObject)Instantiate(item.prefab);
                    // Instantiate adds "(Clone)" to the name, so it is reset to the prefab name
                    // for PoolObject to match.
                    obj.name = item.prefab.name;
                    PoolObject(obj);
                }
            }
            i++;
        }
    }

    public GameObject GetObjectForType(string objectType, bool onlyPooled)
    {
        for (int i = 0; i < enemyPoolItems.Count; i++)
        {
            GameObject t = enemyPoolItems[i].prefab;
            if (t != null && t.name == objectType)
            {

                // Takes the object at the front of the list.
                if (enemyObjects[i].Count > 0)
                {
                    GameObject pooledObject = enemyObjects[i][0];

                    enemyObjects[i].RemoveAt(0);
                    pooledObject.transform.parent = null;
                    pooledObject.SetActive(true);

                    return pooledObject;
                }
                else if (!onlyPooled)
                {
                    GameObject obj = (GameObject)Instantiate(enemyPoolItems[i].prefab);
                    // The prefab name, as in PopulateThePool, lets PoolObject take it back.
                    obj.name = enemyPoolItems[i].prefab.name;
                    return obj;
                }

                // The first entry with a matching name ends the search, so with an empty list and
                // onlyPooled true the method returns null.
                break;
            }
        }

        return null;
    }

    public void PoolObject(GameObject obj)
    {
        for (int i = 0; i < enemyPoolItems.Count; i++)
        {
            // The first entry with a matching name wins, and an object that matches no entry is
            // left active and unpooled.
            if (enemyPoolItems[i] != null && enemyPoolItems[i].prefab != null && enemyPoolItems[i].prefab.name == obj.name)
            {
                obj.SetActive(false);
                obj.transform.parent = containerObject.transform;
                enemyObjects[i].Add(obj);
                return;
            }
        }
    }
}
