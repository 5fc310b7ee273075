/*
 * Collects Unity log messages into a colour-tagged rich text buffer and shows it in an on-screen
 * panel. Init subscribes to the threaded log event once. Each log method calls Init lazily, then
 * appends a timestamped line under a lock, since that event can fire from other threads. When
 * activeLog is off, nothing is recorded and the panel cannot be shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class HelperLog : MonoBehaviour
{
    StringBuilder builder;

    [SerializeField]
    Text logText;

    [SerializeField]
    GameObject logPanel;

    [SerializeField]
    bool activeLog;

    /// <summary>
    /// Keeps Init to one run, so the handler is attached once; a second subscription would record
    /// every message twice.
    /// </summary>
    bool init = false;

    public void Init()
    {
        if (init)
        {
            return;
        }
        init = true;

        builder = new StringBuilder();

        Application.logMessageReceivedThreaded += Application_logMessageReceivedThreaded;

        if (activeLog)
        {
            // The first child acts as the log UI root, and its visibility follows activeLog.
            transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    private void Application_logMessageReceivedThreaded(string condition, string stackTrace, LogType type)
    {
        if (!activeLog)
        {
            return;
        }

        // Assert and Exception types match no case and are not recorded.
        switch(type)
        {
            case LogType.Log:
                LogNormal(condition);
                break;

            case LogType.Error:
                LogError(condition, stackTrace);
                break;

            case LogType.Warning:
                LogWarning(condition);
                break;
        }
    }

    public void LogNormal(string log)
    {
        if (!init)
        {
            Init();
        }

        if (!activeLog)
        {
            return;
        }

        lock (builder)
            builder.Append("<color=white>[").Append(System.DateTime.Now.ToString()).Append("]").Append(log).Append("</color>").AppendLine();
    }

    public void LogWarning(string log)
    {
        if (!init)
        {
            Init();
        }

        if (!activeLog)
        {
            return;
        }

        lock (builder)
            builder.Append("<color=yellow>[").Append(System.DateTime.Now.ToString()).Append("]").Append(log).Append("</color>").AppendLine();
    }

    public void LogError(string log, string extras = "")
    {
        if (!init)
        {
            Init();
        }

        if (!activeLog)
        {
            return;
        }

        // Errors carry the extra text after a ' - e : ' marker; when they come from the log event,
        // that text is the stack trace.
        lock (builder)
            builder.Append("<color=red>[").Append(System.DateTime.Now.ToString()).Append("]").Append(log).Append(" - e : ").Append(extras).Append("</color>").AppendLine();
    }

    public void ShowLog(bool show)
    {
        if (!init)
        {
            Init();
        }

        if (!activeLog)
        {
            return;
        }

        logPanel.SetActive(show);

        if (show)
        {
            lock (builder)
                logText.text = builder.ToString();
        }
    }
}
