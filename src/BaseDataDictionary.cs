/*
 * Common MonoBehaviour base for data dictionaries; its virtual Init does nothing here.
 */
using UnityEngine;

public class BaseDataDictionary : MonoBehaviour
{
    #region Attribute

    #endregion

    #region Methods

    public virtual void Init()
    {

    }

    #endregion
}
