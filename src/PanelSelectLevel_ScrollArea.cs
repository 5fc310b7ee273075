/*
 * Drag handler that only logs each drag's pointer delta.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class PanelSelectLevel_ScrollArea : MonoBehaviour, IDragHandler {
    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log(eventData.delta);
    }
}
