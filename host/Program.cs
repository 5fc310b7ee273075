// The host: plays the Unity player's part. It builds the scenes, runs 60 frames a second of
// simulated time, passes the commands on as a person's input and prints what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float FrameTime = 1f / 60f;
    const int ScrollFrames = 10;

    public static int Main(string[] args)
    {
        TextReader commands = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        Application.logMessageReceivedThreaded += (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                Console.WriteLine("[" + type + "] " + condition);
                Console.WriteLine(stackTrace);
            }
        };

        Scenes.Register();
        SceneManager.LoadScene(0);
        Frames(1);

        string line;
        while (!Application.isQuitting && (line = commands.ReadLine()) != null)
        {
            int comment = line.IndexOf('#');
            string[] words = (comment >= 0 ? line.Substring(0, comment) : line).Trim().Split(' ', 2);
            if (words[0].Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
                Run(words[0], words.Length > 1 ? words[1].Trim() : string.Empty);
            }
        }
        // The Unity player writes the preferences when it quits.
        PlayerPrefs.Save();
        return 0;
    }

    static void Run(string command, string argument)
    {
        switch (command)
        {
            case "wait":
                Frames((int)Math.Round(Number(argument, 0) / FrameTime));
                break;
            case "touch":
            case "move":
                Input.mousePosition = Scenes.GameplayCamera.WorldToScreenPoint(new Vector3(Number(argument, 0), Number(argument, 1), 0));
                Input.SetMouseButton(true);
                Frames(1);
                break;
            case "release":
                Input.SetMouseButton(false);
                Frames(1);
                break;
            case "press":
                Press(argument);
                Frames(1);
                break;
            case "tap":
                Tap(argument);
                Frames(1);
                break;
            case "scroll":
                Scroll(Number(argument, 0));
                break;
            case "key":
                Input.ReleaseKey(Enum.Parse<KeyCode>(argument));
                Frames(1);
                break;
            case "background":
            case "foreground":
                EngineLoop.ApplicationPause(command == "background");
                Frames(1);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + command);
                break;
        }
    }

    static float Number(string argument, int index)
    {
        return float.Parse(argument.Split(' ', StringSplitOptions.RemoveEmptyEntries)[index], CultureInfo.InvariantCulture);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.isQuitting; i++)
        {
            EngineLoop.RunFrame(FrameTime);
        }
    }

    #region Pointer input

    static bool InputOff(string command)
    {
        if (EventSystem.current == null || !EventSystem.current.enabled)
        {
            Console.WriteLine(command + ": nothing happens, the UI takes no input now");
            return true;
        }
        return false;
    }

    static void Press(string label)
    {
        if (InputOff("press " + label))
        {
            return;
        }
        bool seen = false;
        List<Button> buttons = Active<Button>();
        // The last one drawn is on top.
        buttons.Reverse();
        foreach (Button button in buttons)
        {
            if (button.enabled && (button.name == label || HasText(button.transform, label)))
            {
                seen = true;
                if (button.interactable)
                {
                    Invoke(() => button.onClick.Invoke());
                    return;
                }
            }
        }
        Console.WriteLine("press " + label + ": nothing happens, " + (seen ? "the button is not interactable" : "no such button on screen"));
    }

    static bool HasText(Transform t, string label)
    {
        if (Text(t.gameObject) == label)
        {
            return true;
        }
        foreach (Transform child in Children(t))
        {
            if (child.gameObject.activeSelf && HasText(child, label))
            {
                return true;
            }
        }
        return false;
    }

    static void Tap(string name)
    {
        if (InputOff("tap " + name))
        {
            return;
        }
        foreach (IPointerDownHandler handler in Active<IPointerDownHandler>())
        {
            if (((Component)handler).name == name)
            {
                Invoke(() => handler.OnPointerDown(new PointerEventData(EventSystem.current)));
                return;
            }
        }
        Console.WriteLine("tap " + name + ": nothing happens, no such object on screen");
    }

    /// <summary>
    /// A drag on the level map's event trigger: begin, the delta spread over some frames, end.
    /// </summary>
    static void Scroll(float dy)
    {
        if (InputOff("scroll"))
        {
            return;
        }
        List<EventTrigger> triggers = Active<EventTrigger>();
        if (triggers.Count == 0)
        {
            Console.WriteLine("scroll: nothing happens, nothing to scroll on screen");
            return;
        }
        EventTrigger trigger = triggers[0];
        Send(trigger, EventTriggerType.BeginDrag, Vector2.zero);
        for (int i = 0; i < ScrollFrames; i++)
        {
            Frames(1);
            Send(trigger, EventTriggerType.Drag, new Vector2(0, dy / ScrollFrames));
            foreach (IDragHandler handler in Active<IDragHandler>())
            {
                handler.OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(0, dy / ScrollFrames) });
            }
        }
        Send(trigger, EventTriggerType.EndDrag, Vector2.zero);
        Frames(1);
    }

    static void Send(EventTrigger trigger, EventTriggerType type, Vector2 delta)
    {
        foreach (EventTrigger.Entry entry in trigger.triggers)
        {
            if (entry.eventID == type)
            {
                Invoke(() => entry.callback.Invoke(new PointerEventData(EventSystem.current) { delta = delta }));
            }
        }
    }

    static void Invoke(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    static List<Transform> Children(Transform t)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            children.Add(t.GetChild(i));
        }
        return children;
    }

    static List<T> Active<T>()
    {
        List<T> found = new List<T>();
        foreach (GameObject root in EngineLoop.Roots)
        {
            Collect(root.transform, found);
        }
        return found;
    }

    static void Collect<T>(Transform t, List<T> found)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        T component = t.GetComponent<T>();
        if (component != null)
        {
            found.Add(component);
        }
        foreach (Transform child in Children(t))
        {
            Collect(child, found);
        }
    }

    #endregion

    #region Show

    /// <summary>
    /// Prints the time scale, the playing sounds and the tree of active objects.
    /// </summary>
    static void Show()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "time scale {0:0.##}", Time.timeScale));
        List<string> sounds = new List<string>();
        foreach (AudioSource source in Active<AudioSource>())
        {
            if (source.isPlaying && source.clip != null)
            {
                sounds.Add(source.clip.name + (source.loop ? " (loop)" : string.Empty) + (source.mute ? " (muted)" : string.Empty));
            }
        }
        screen.AppendLine("sounds: " + (sounds.Count == 0 ? "none" : string.Join(", ", sounds)));
        foreach (GameObject root in EngineLoop.Roots)
        {
            ShowTree(root.transform, 0, screen);
        }
        Console.Write(screen.ToString());
    }

    static void ShowTree(Transform t, int depth, StringBuilder screen)
    {
        GameObject go = t.gameObject;
        if (!go.activeSelf)
        {
            return;
        }
        screen.Append(' ', depth * 2).Append(go.name);
        string text = Text(go);
        if (text != null)
        {
            screen.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
        }
        SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
        Image image = go.GetComponent<Image>();
        Sprite sprite = spriteRenderer != null ? spriteRenderer.sprite : image != null ? image.sprite : null;
        if (sprite != null)
        {
            screen.Append(" sprite=").Append(sprite.name);
        }
        if (image != null && image.fillAmount < 1f)
        {
            screen.Append(string.Format(CultureInfo.InvariantCulture, " fill={0:0.00}", image.fillAmount));
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            screen.Append(button.interactable ? " [button]" : " [button off]");
        }
        screen.Append(' ').Append(t.position.ToString()).AppendLine();
        foreach (Transform child in Children(t))
        {
            ShowTree(child, depth + 1, screen);
        }
    }

    static string Text(GameObject go)
    {
        Text text = go.GetComponent<Text>();
        TextMeshProUGUI ui = go.GetComponent<TextMeshProUGUI>();
        TextMeshPro world = go.GetComponent<TextMeshPro>();
        return text != null ? text.text : ui != null ? ui.text : world != null ? world.text : null;
    }

    #endregion
}
