/*
 * Base for reusable scene objects whose availability follows their GameObject's active state.
 */
using UnityEngine;
public class FactoryInstance : MonoBehaviour
{
    public virtual bool isAvaiable => !gameObject.activeSelf;
    public virtual void Init()
    {

    }
    public virtual void Clear()
    {
        // Deactivating here is what makes isAvaiable report true again.
        gameObject.SetActiveSelf(false);
    }
    public virtual void ResetInstance()
    {

    }
}
