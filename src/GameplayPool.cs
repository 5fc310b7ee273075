/*
 * Keeps reusable game objects in one list per poolItemInfos entry, with the list index matching
 * the entry index. An entry can serve several PoolObject types with one prefab, so each request
 * resolves to the first entry listing its type. Objects are reused when IsAvaiable is set,
 * instantiated when none is free, and reset before being handed out; ClearGame and ClearPool
 * recycle in-use objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class GameplayPool : GameplayManagerBase
{
    [SerializeField]
    private PoolItem[] poolItemInfos;

    /// <summary>
    /// One list per poolItemInfos entry, in the same order. OnInit adds a list even for entries
    /// with nothing preloaded, so indexes from GetPoolIndex stay valid.
    /// </summary>
    private List<List<Gameplay_PoolObject>> poolDicts;



    public override void ClearGame()
    {
        // for each pool, recycle used objects
        for (int i = 0; i < poolDicts.Count; ++i)
        {
            for (int j = 0; j < poolDicts[i].Count; ++j)
            {
                if (poolDicts[i][j].IsAvaiable == false)
                    poolDicts[i][j].RecycleObject();
            }
        }
    }

    protected override void OnInit()
    {
        poolDicts = new List<List<Gameplay_PoolObject>>();
        // setup pool
        for (int i = 0; i < poolItemInfos.Length; i++)
        {
            var poolList = new List<Gameplay_PoolObject>();
            poolDicts.Add(poolList);
            // preload data if needed
            if (poolItemInfos[i].preloadedAmount > 0)
            {
                // Each preloaded object is initialised and then recycled at once, like any object
                // returned to the pool.
                for (int j = 0; j < poolItemInfos[i].preloadedAmount; j++)
                {
                    GameObject obj = UnityEngine.Object.Instantiate(poolItemInfos[i].prefab);
                    Gameplay_PoolObject po = obj.GetComponent<Gameplay_PoolObject>();
                    po.Init();
                    po.RecycleObject();
                    poolList.Add(po);
                }
            }
        }
    }


    /// <summary>
    /// Returns the first free object in the type's pool, or a new instance added to that pool when
    /// none is free; ResetObject runs either way. Unregistered types are logged and return null.
    /// </summary>
    public T GetPoolObject<T>(PoolObject type)
        where T : Gameplay_PoolObject
    {
        int poolIndex = GetPoolIndex(type);

        if (poolIndex >= 0)
        {
            List<Gameplay_PoolObject> poolList = poolDicts[poolIndex];
            T po = null;
            for (int i = 0; i < poolList.Count; i++)
            {
                if (poolList[i].IsAvaiable == true)
                {
                    po = (poolList[i] as T);
                    break;
                }
            }

            if (po == null)
            {
                GameObject obj = UnityEngine.Object.Instantiate(poolItemInfos[poolIndex].prefab);
                po = obj.GetComponent<T>();
                po.Init();
                poolList.Add(po);
            }

            po.ResetObject();
            return po;
        }
        else
        {
            Debug.Log("This pool type is not registered!");
        }

        return null;
    }
    /// <summary>
    /// The first matching entry wins, so a type listed in two entries only ever uses the earlier
    /// one.
    /// </summary>
    private int GetPoolIndex(PoolObject type)
    {
        for (int i = 0; i < poolItemInfos.Length; i++)
        {
            if (poolItemInfos[i].HasType(type))
            {
                return i;
            }
        }
        return -1;
    }


    /// <summary>
    /// Recycles every in-use object in the pool holding this type, including objects of other types
    /// that share that entry.
    /// </summary>
    public void ClearPool(PoolObject type)
    {
        int poolIndex = GetPoolIndex(type);
        if (poolIndex >= 0)
        {
            List<Gameplay_PoolObject> poolList = poolDicts[poolIndex];
            for (int i = 0; i < poolList.Count; i++)
            {
                if (poolList[i].IsAvaiable == false)
                {
                    poolList[i].RecycleObject();
                }
            }
        }
    }

    [Serializable]
    public class PoolItem
    {
        public string name;
        public PoolObject[] typeOfObjects;
        public GameObject prefab;
        public int preloadedAmount;

        public bool HasType(PoolObject type)
        {
            for (int i = 0; i < typeOfObjects.Length; i++)
            {
                if (type == typeOfObjects[i])
                {
                    return true;
                }
            }
            return false;
        }
    }
}
