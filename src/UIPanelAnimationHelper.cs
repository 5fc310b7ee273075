/*
 * Default panel transitions, overridable: close the old panel, reset the new one, then open it.
 */
using UnityEngine;

public class UIPanelAnimationHelper : MonoBehaviour
{
    public virtual void DoOpenDefaulPanel(Panel panel)
    {
        panel.Open(true);
    }

    public virtual void DoAnimation(Panel from, Panel to)
    {
        from.Close(true);
        to.ResetPanel();
        to.Open(true);
    }
}
