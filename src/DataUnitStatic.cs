/*
 * Plain serializable record with an id and code string; as a non-MonoBehaviour it lives inside the
 * lists BaseDataCollection and BaseDataDictionaryStatic search.
 */
using System;
using UnityEngine;

[Serializable]
public class DataUnitStatic
{
    #region Attribute

    [SerializeField]
    string codeId;

    [SerializeField]
    int id;

    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    public string CodeId
    {
        get
        {
            return codeId;
        }
        set
        {
            codeId = value;
        }
    }
    #endregion

    #region Constructor

    #endregion
}
