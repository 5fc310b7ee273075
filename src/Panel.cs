/*
 * Base screen that registers itself with UISystem at Init, starts hidden and unregisters when
 * destroyed. Open activates it and then runs OnPostOpen; Close runs OnPreClose and then
 * deactivates. Passing false skips the change in active state but still runs the hook. IsDefault
 * exposes an inspector flag.
 */
using UnityEngine;

public class Panel : MonoBehaviour
{
    [SerializeField]
    private bool isDefault;
    public bool IsDefault
    {
        get
        {
            return isDefault;
        }
    }
    public void Init()
    {
        UISystem.RegisterPanel(this);
        gameObject.SetActive(false);
        OnPostInit();
    }

    public virtual void OnPostInit()
    {

    }

    public void Open(bool forceActive = true)
    {
        if (forceActive)
            gameObject.SetActiveSelf(true);
        OnPostOpen();
    }
    public void Close(bool forceActive = true)
    {

        OnPreClose();
        if (forceActive)
            gameObject.SetActiveSelf(false);
    }

    public virtual void OnPhysicBackButtonDown()
    {

    }

    protected virtual void OnDestroy()
    {
        UISystem.UnregisterPanel(this);
    }

    public virtual void OnPreClose()
    {

    }

    public virtual void OnPostOpen()
    {

    }

    public virtual void ResetPanel()
    {

    }
}
