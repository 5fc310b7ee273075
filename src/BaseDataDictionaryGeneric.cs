/*
 * Holds an inspector-serialized list of DataUnitGeneric components and finds entries in it by
 * linear scan, either by numeric id or by code string.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BaseDataDictionaryGeneric<T> : BaseDataDictionary where T : DataUnitGeneric
{
    #region Attribute

    [SerializeField]
    private List<T> datas;
    public List<T> Datas
    {
        get
        {
            return datas;
        }
        set
        {
            datas = value;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns the first entry whose id matches, or null when none does; with duplicate ids the
    /// earliest in the list wins.
    /// </summary>
    public T Get(int id)
    {
        for (int i = 0; i < this.Datas.Count; i++)
        {
            if (this.Datas[i].id == id)
            {
                return this.Datas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Calls Equals on each stored codeId, so an entry whose codeId is null throws instead of being
    /// skipped.
    /// </summary>
    public T Get(string codeId)
    {
        for (int i = 0; i < this.Datas.Count; i++)
        {
            if (this.Datas[i].codeId.Equals(codeId))
            {
                return this.Datas[i];
            }
        }
        return null;
    }

    #endregion
}
