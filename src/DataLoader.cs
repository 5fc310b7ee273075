/*
 * Registers a configured set of dictionary GameObjects with the global Datas registry once. The
 * objects are either cloned under a new persistent root or registered in place on this object.
 */
using System;
using UnityEngine;

public class DataLoader : MonoBehaviour
{
    #region Attribute

    /// <summary>
    /// When set, Awake starts loading; otherwise other code must call LoadData.
    /// </summary>
    [SerializeField]
    private bool selfLaunch = false;

    [SerializeField]
    GameObject[] datas;

    /// <summary>
    /// Chooses between cloning the listed prefabs and registering the listed objects themselves.
    /// </summary>
    [SerializeField]
    bool useOwnData;

    #endregion

    #region Unity methods

    void Awake()
    {
        if (selfLaunch)
        {
            LoadData();
        }
    }

    #endregion

    #region Methods

    public void LoadData()
    {
        Debug.Log("Starting to load datas...");
        // The IsInited guard makes later calls do nothing, so dictionaries are not registered
        // twice.
        if (!Datas.IsInited)
        {
            Datas.Init();

            if (!useOwnData)
            {
                GameObject dataRoot = new GameObject("Data Root");
                DontDestroyOnLoad(dataRoot);
                foreach (GameObject item in datas)
                {
                    Datas.AddDict(Instantiate(item, dataRoot.transform).GetComponent<BaseDataDictionary>());
                }
            }
            else
            {
                // The listed objects are used as they are, so this loader's own object is kept
                // across scene loads instead of a new root.
                DontDestroyOnLoad(gameObject);
                foreach (GameObject item in datas)
                {
                    Datas.AddDict(item.GetComponent<BaseDataDictionary>());
                }
            }
        }
    }

    #endregion
}
