/*
 * Enumerable holder of BaseDataDictionary references behind IDependencyLoader; Load does nothing
 * here, and subclasses fill the protected list that enumeration walks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DependencyLoader : IDependencyLoader, IEnumerable<BaseDataDictionary>
{
    /// <summary>
    /// Created empty by the constructor, so enumerating a fresh loader yields nothing.
    /// </summary>
    protected List<BaseDataDictionary> dataDicts;

    #region Public methods

    public DependencyLoader()
    {
        dataDicts = new List<BaseDataDictionary>();
    }

    public IEnumerator<BaseDataDictionary> GetEnumerator()
    {
        return dataDicts.GetEnumerator();
    }

    public virtual void Load()
    {

    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion
}
