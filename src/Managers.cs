using System.Collections.Generic;
using UnityEngine;
using System.Text;

/// <summary>
/// Holds the data modules by byte id and fans load, save, clear and cloud calls out to each of
/// them.
/// </summary>
public class Managers
{
    Dictionary<byte, BaseManager> managers;

    /// <summary>
    /// If a module's key or value contains either separator, the packed text no longer splits back
    /// into the same pairs.
    /// </summary>
    string cloud_elementSeperate = "@@cloudSep@@";
    string cloud_keySeperate = "##key##";

    public Managers()
    {
        // added manually here

        managers = new Dictionary<byte, BaseManager>()
        {
        };

        foreach (var manager in managers)
        {
            manager.Value.Init();
        }
    }

    /// <summary>
    /// Retrieve desired model with its index
    /// </summary>
    /// <typeparam name="T">Model type to retrieve </typeparam>
    /// <param name="id">index value of model </param>
    /// <returns>Return instance corresponding to given id , or null if provided id doesn't correspond to type expected</returns>
    public T Get<T>(byte id) where T : BaseManager
    {
        // Returns null both for an unknown id and for an id whose module is not a T.
        if (managers.ContainsKey(id))
        {
            return managers[id] as T;
        }

        return default(T);
    }

    public void LoadData()
    {
        foreach (var data in managers)
        {
            data.Value.Load();
        }

        // Setup is a second pass, so every module has loaded before any module sets itself up.
        foreach (var data in managers)
        {
            data.Value.Setup();
        }
    }

    public void SaveData()
    {
        foreach (var data in managers)
        {
            data.Value.Save();
        }

        // Writes all PlayerPrefs changes to disk once, after every module has saved.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Save just an individual model to local 
    /// </summary>
    /// <typeparam name="T">Model type to save</typeparam>
    public void SaveIndividual<T>()
        where T : BaseManager
    {
        // Saves every module that is a T, so a base type also matches its subclasses.
        foreach (var data in managers)
        {
            if (data.Value is T)
            {
                data.Value.Save();
            }
        }

        PlayerPrefs.Save();
    }

    #region Cloud Side

    /// <summary>
    /// Collect dictionary to be used for uploading data to cloud
    /// </summary>
    /// <returns></returns>
    public string CollectUploadData()
    {
        // All modules write into one shared dictionary; two modules using the same key throw on
        // Add or overwrite on the indexer, depending on how they write.
        Dictionary<string, string> dict = new Dictionary<string, string>();

        foreach (var data in managers)
        {
            data.Value.CollectUploadData(dict);

        }

        // Packs pairs as key, key separator, value, joined by the element separator. For example,
        // {a:1, b:2} becomes a##key##1@@cloudSep@@b##key##2.
        StringBuilder allData = new StringBuilder();

        int count = 0;
        foreach (var data in dict)
        {
            if (count > 0)
            {
                allData.Append(cloud_elementSeperate);
            }

            allData.Append(data.Key);
            allData.Append(cloud_keySeperate);
            allData.Append(data.Value);

            count++;
        }

        return allData.ToString();
    }

    /// <summary>
    /// Populate local data from cloud data
    /// </summary>
    public void PopulateDownloadData(string str)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();

        // Both separators split the same way, so the parts alternate key, value, key, value.
        string[] splits = str.Split(new string[] { cloud_elementSeperate, cloud_keySeperate }, System.StringSplitOptions.None);

        // An odd part count drops the last part. An empty string gives one part and no pairs. A
        // repeated key throws on Add.
        int l = splits.Length / 2;
        for (int i = 0; i < l; ++i)
        {
            dict.Add(splits[2 * i], splits[2 * i + 1]);
        }
        foreach (var data in managers)
        {
            data.Value.PopulateDownloadData(dict);
        }

        // Setup runs again after cloud data replaces the local data, then the result is saved
        // locally.
        foreach (var data in managers)
        {
            data.Value.Setup();
        }
        SaveData();
    }

    #endregion

    #region Testing Fields 

    public void ClearAllData()
    {
        foreach (var data in managers)
        {
            data.Value.ClearAllData();
        }

        PlayerPrefs.Save();
    }
    #endregion
}
