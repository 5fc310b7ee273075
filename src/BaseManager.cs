/*
 * Provides empty, overridable hooks for a data manager's life: init, load, save, setup after
 * loading, exchanging cloud data through string dictionaries, and clearing.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseManager
{
    public virtual void Init()
    {
    }

    public virtual void Load()
    {
    }

    public virtual void Save()
    {
    }

    public virtual void Setup()
    {

    }

    public virtual void CollectUploadData(Dictionary<string, string> dicts)
    {
    }

    public virtual void PopulateDownloadData(Dictionary<string, string> dicts)
    {

    } 

    public virtual void ClearAllData()
    {

    }

}
