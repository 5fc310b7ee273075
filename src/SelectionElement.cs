/*
 * Selectable item that stores the group command it reports to: OnClick passes the item itself to
 * that group, and SetSelected forwards the state to the OnSelected hook.
 */
using UnityEngine;

public class SelectionElement : MonoBehaviour
{
    ISelectionGroupCmd selectionCmd;

    public void Init(ISelectionGroupCmd selectionCmd)
    {
        this.selectionCmd = selectionCmd;
        OnInit();
    }

    protected virtual void OnInit()
    {
    }

    public void OnClick()
    {
        selectionCmd.OnClickElement(this);
    }

    public void SetSelected(bool selected)
    {
        OnSelected(selected);
    }

    protected virtual void OnSelected(bool selected)
    {

    }
}
