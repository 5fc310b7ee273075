/*
 * Pools scene objects built from one prefab. Init creates the list and fills it with
 * preloadInstance copies. GetInstance then hands out the first pooled item that reports itself
 * available, and builds and adds a new one only when none is. Init must run before GetInstance or
 * ClearAll, since only Init creates the list. Every handout resets the instance, and ClearAll
 * calls Clear only on instances that are in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class Factory<T> : MonoBehaviour where T : FactoryInstance, new()   
{
    List<T> instances;
    public int preloadInstance = 0;
    [SerializeField]
    private GameObject prefab;
    public Transform root;
    [SerializeField]
    bool useResources;

    public void Init()
    {
        instances = new List<T>();
        if (preloadInstance > 0)
        {
            T instance;
            for (int i = 0; i < preloadInstance; i++)
            {
                instance = InstantiateNewInstance(prefab);
                instance.Init();
                instances.Add(instance);
            }
        }

        if (useResources)
        {
            Resources.UnloadUnusedAssets();
        }

        OnInit();
    }

    protected virtual void OnInit()
    {

    }

    private T InstantiateNewInstance(GameObject go)
    {
        GameObject instance = Object.Instantiate(go);
        if (root != null)
            instance.transform.SetParent(root);

        return instance.GetComponent<T>();
    }

    public T GetInstance()
    {
        T instance;
        for (int i = 0; i < instances.Count; i++)
        {
            // Each instance decides its own availability; for SoundInstance it means its object is
            // inactive.
            if (instances[i].isAvaiable)
            {
                instances[i].ResetInstance();

                return instances[i];
            }
        }

        instance = InstantiateNewInstance(prefab);
        instance.Init();
        instances.Add(instance);
        instance.ResetInstance();

        return instance;
    }

    /// <summary>
    /// GetInstance has already reset once; this second reset runs after the new parent is in place.
    /// </summary>
    public T GetInstance(Transform root)
    {
        var ins = GetInstance();
        ins.transform.SetParent(root);
        ins.ResetInstance();

        return ins;
    }

    public void ClearAll()
    {
        for (int i = 0; i < instances.Count; i++)
        {
            if (!instances[i].isAvaiable)
            {
                instances[i].Clear();
            }
        }
    }
}
