/*
 * Two lookup containers for plain serializable DataUnitStatic records. BaseDataCollection wraps a
 * serialized list so it can sit inside other objects, and BaseDataDictionaryStatic is a
 * BaseDataDictionary component holding its own list. Both search by linear scan and return the
 * first record matching Id or CodeId, or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so a field of this type appears in the inspector and its list is saved with the
/// owner; the list exposes only a getter.
/// </summary>
[Serializable]
public class BaseDataCollection<T> where T : DataUnitStatic
{
    [SerializeField]
    List<T> collections;

    public List<T> Collections
    {
        get
        {
            return collections;
        }
    }

    /// <summary>
    /// Scans in list order, so with duplicate ids the earliest record is returned.
    /// </summary>
    public T Get(int id)
    {
        for (int i = 0; i < Collections.Count; i++)
        {
            if (Collections[i].Id == id)
            {
                return Collections[i];
            }
        }
        return null;
    }

    public T Get(string codeId)
    {
        for (int i = 0; i < Collections.Count; i++)
        {
            if (Collections[i].CodeId.Equals(codeId))
            {
                return Collections[i];
            }
        }
        return null;
    }
}

[Serializable]
public class BaseDataDictionaryStatic<T> : BaseDataDictionary where T : DataUnitStatic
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

    public T Get(int id)
    {
        for (int i = 0; i < this.Datas.Count; i++)
        {
            if (this.Datas[i].Id == id)
            {
                return this.Datas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Compares with each record's CodeId.Equals, so a record with a null CodeId throws rather than
    /// being skipped.
    /// </summary>
    public T Get(string codeId)
    {
        for (int i = 0; i < this.Datas.Count; i++)
        {
            if (this.Datas[i].CodeId.Equals(codeId))
            {
                return this.Datas[i];
            }
        }
        return null;
    }

    #endregion
}
