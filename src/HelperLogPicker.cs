/*
 * Opens the log panel on a double tap: a press within doubleClickTime seconds of the previous
 * press shows it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HelperLogPicker : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    float doubleClickTime;

    float lastTime;

    HelperLog log;

    private void Start()
    {
        log = HelperSystem.Log;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Time.time - lastTime < doubleClickTime)
        {
            log.ShowLog(true);
        }

        lastTime = Time.time;
    }
}
