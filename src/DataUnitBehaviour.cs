/*
 * Component carrying a serialized numeric id and code string, exposed through read-write
 * properties, to identify a data entry on a GameObject.
 */
using UnityEngine;

public class DataUnitBehaviour : MonoBehaviour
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
}
