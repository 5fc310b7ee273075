/*
 * Base class for pooled scene objects. Init runs subclass setup. ResetObject activates the object
 * and then runs subclass reset logic. RecycleObject runs subclass cleanup and then deactivates the
 * object.
 */
using MyBox;
using TMPro;
using UnityEngine;

public class Gameplay_PoolObject : MonoBehaviour
{
    public void Init ()
    {
        OnInit();
    }

    protected virtual void OnInit ()
    {

    }

    public void ResetObject ()
    {
        gameObject.SetActiveSelf(true);
        OnResetObject();
    }

    protected virtual void OnResetObject ()
    {

    }

    public virtual void Spawn (Vector3 position)
    {

    }

    public void RecycleObject ()
    {
        OnRecycleObject();
        gameObject.SetActiveSelf(false);
    }

    protected virtual void OnRecycleObject ()
    {

    }

    /// <summary>
    /// Being free means inactive in the hierarchy, so an object under an inactive parent also
    /// counts as available.
    /// </summary>
    public bool IsAvaiable
    {
        get
        {
            return !gameObject.activeInHierarchy;
        }
    }
}
