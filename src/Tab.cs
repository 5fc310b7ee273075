/*
 * Content page that starts hidden. Open activates it and then runs OnPostOpen; Close runs
 * OnPreClose and then deactivates. RefreshTab is a hook for a tab that is chosen again.
 */
using UnityEngine;

public class Tab : MonoBehaviour
{
    public bool isActive
    {
        get
        {
            // False whenever a parent is inactive, even if the tab itself is on.
            return gameObject.activeInHierarchy;
        }

    }

    public void Init()
    {
        gameObject.SetActive(false);
        OnPostInit();
    }

    protected virtual void OnPostInit()
    {

    }

    public void Open()
    {

        gameObject.SetActiveSelf(true);
        OnPostOpen();
    }

    protected virtual void OnPostOpen()
    {

    }

    public void Close()
    {
        OnPreClose();
        gameObject.SetActiveSelf(false);
    }

    protected virtual void OnPreClose()
    {
    }

    public virtual void RefreshTab()
    {

    }

}
