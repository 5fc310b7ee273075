/*
 * Shared UI component with an overridable init hook and a show/hide toggle.
 */
using UnityEngine;

public class SharedUI : MonoBehaviour
{
    public void Init()
    {
        OnInit();
    }

    protected virtual void OnInit()
    {

    }

    public void SetActive(bool active)
    {
        gameObject.SetActiveSelf(active);
    }
}
