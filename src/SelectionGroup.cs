/*
 * Single-choice group of SelectionElement items that also handles their clicks. Init gives each
 * element this group. Clicks, SetDefault and SetValue deselect every other element and select one,
 * and OnSelectionChange reports the new selection, or null when it is cleared. The programmatic
 * setters raise the event only when asked, while clicks and ClearSelection raise it whenever the
 * selection changes.
 */
using UnityEngine;

public class SelectionGroup<T> : MonoBehaviour, ISelectionGroupCmd where T : SelectionElement
{
    [SerializeField]
    bool allowSelectNone;

    [SerializeField]
    protected T[] elements;

    T currentSelected = null;

    [SerializeField]
    protected int defaultElement;

    public event OnAction<T> OnSelectionChange;

    public T GetSelected()
    {
        return currentSelected;
    }

    public void Init()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].Init(this);
        }
        OnInit();
    }

    protected virtual void OnInit()
    {

    }

    /// <summary>
    /// The element at defaultElement is selected even if it is already current, so its
    /// OnSelected(true) runs on every call.
    /// </summary>
    public void SetDefault(bool awakeEvent = false)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            if (i != defaultElement)
            {
                elements[i].SetSelected(false);
            }
        }
        currentSelected = elements[defaultElement];
        currentSelected.SetSelected(true);

        if (awakeEvent)
        {
            InvokeEvent(currentSelected);
        }
    }

    /// <summary>
    /// value must be a valid index into elements; an out-of-range value throws after the other
    /// elements have already been deselected.
    /// </summary>
    public void SetValue(int value, bool awakeEvent = false)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            if (i != value)
            {
                elements[i].SetSelected(false);
            }
        }
        currentSelected = elements[value];
        currentSelected.SetSelected(true);
        if (awakeEvent)
        {
            InvokeEvent(currentSelected);
        }
    }

    public void ClearSelection()
    {
        if (currentSelected != null)
        {
            currentSelected.SetSelected(false);
            currentSelected = null;
            InvokeEvent(null);
        }
    }

    private void InvokeEvent(T selected)
    {
        if (OnSelectionChange != null)
        {
            OnSelectionChange(selected);
        }
    }

    #region Command

    public void OnClickElement(SelectionElement element)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            if (!object.ReferenceEquals(elements[i], element))
            {
                elements[i].SetSelected(false);
            }
        }

        // Clicking the current element deselects it only when allowSelectNone is set; otherwise
        // nothing changes and no event fires. For example, with A selected and allowSelectNone on,
        // clicking A clears the selection and raises null.
        if (element is T)
        {
            if (object.ReferenceEquals(element, currentSelected))
            {
                if (allowSelectNone)
                {
                    currentSelected.SetSelected(false);
                    currentSelected = null;
                    InvokeEvent(null);
                }
            }
            else
            {
                currentSelected = element as T;

                if (currentSelected != null)
                {
                    currentSelected.SetSelected(true);
                }

                InvokeEvent(currentSelected);
            }
        }
    }

    public bool AllowSelectNone
    {
        get { return allowSelectNone; }
    }

    #endregion
}
