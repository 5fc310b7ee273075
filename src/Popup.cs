/*
 * Base popup that registers with UISystem at Init, starts hidden and unregisters on destroy. Show
 * activates it and runs OnPostShow. Close defers to UISystem.ClosePopup, while Hide and ForceClose
 * report the closing through PopupCloseCallback and deactivate directly. Only ForceClose runs
 * OnPreClose, and it does so after deactivating. The back button closes the popup by default.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    public virtual bool isOpened
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    public virtual void Init()
    {
        UISystem.RegisterPopup(this);
        gameObject.SetActiveSelf(false);
        OnPostInit();
    }

    protected virtual void OnPostInit()
    {

    }

    public virtual void Show()
    {

        gameObject.SetActiveSelf(true);
        OnPostShow();
    }

    protected virtual void OnPostShow()
    {

    }

    public virtual void Hide()
    {
        UISystem.PopupCloseCallback(this);
        gameObject.SetActiveSelf(false);
    }

    protected virtual void OnPreClose()
    {

    }

    public void Close()
    {
        UISystem.ClosePopup(this);
    }

    public virtual void ForceClose()
    {
        UISystem.PopupCloseCallback(this);
        gameObject.SetActiveSelf(false);
        OnPreClose();
    }

    public virtual void OnPhysicBackButtonDown()
    {
        Close();
    }

    protected virtual void OnDestroy()
    {
        UISystem.UnregisterPopup(this);
    }

}
