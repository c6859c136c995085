// The host example: does what the Unity host does for the hot-fix assembly (starts it and runs its frames) and
// reads the player's input from standard input, one command a line:
//   click PATH | type PATH TEXT | show | wait N | key K N | slide PATH VALUE | quit      (PATH: names from the UI root joined by '/')
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        var server = GameServer.Server.StartFromData();
        var game = new Lannono.App.Main();
        game.Awake();
        game.Start();

        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        int wait = 30;
        while (true)
        {
            for (; wait > 0; wait--)
            {
                PlayerLoop.RunFrame(game);
                Thread.Sleep(10);
            }
            if (!lines.TryTake(out var cmd, Timeout.Infinite)) break;
            try
            {
                if (!Run(cmd.Trim(), ref wait)) break;
            }
            catch (Exception e)
            {
                // A click's handler that throws is logged, as Unity's event system does.
                Debug.LogError(e);
                wait = 10;
            }
        }
        server.Stop();
        return 0;
    }

    private static bool Run(string cmd, ref int wait)
    {
        string[] parts = cmd.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        switch (parts[0])
        {
            case "quit":
                return false;
            case "wait":
                wait = parts.Length > 1 ? int.Parse(parts[1]) : 1;
                return true;
            case "show":
                Console.Write(Show());
                return true;
            case "key":
                // Key K is held down for N frames, then released.
                int frames = parts.Length > 2 ? int.Parse(parts[2]) : 1;
                Input.Hold(Enum.Parse<KeyCode>(parts[1], true), frames);
                wait = frames + 1;
                return true;
            case "click":
            case "type":
            case "slide":
                var target = parts.Length > 1 ? FindPath(Helper.UIRoot, parts[1]) : null;
                if (target == null || !target.gameObject.activeInHierarchy)
                {
                    Console.WriteLine("no active object at " + (parts.Length > 1 ? parts[1] : ""));
                }
                else if (parts[0] == "type")
                {
                    var input = target.GetComponent<InputField>();
                    input.text = parts.Length > 2 ? parts[2] : "";
                    input.onEndEdit.Invoke(input.text);
                }
                else if (parts[0] == "slide")
                {
                    // As a drag does: the Slider takes the value (within its range) and fires onValueChanged.
                    target.GetComponent<Slider>().value = float.Parse(parts.Length > 2 ? parts[2] : "0", System.Globalization.CultureInfo.InvariantCulture);
                }
                // The object's first Selectable decides: a Toggle that the code asked for later on a placeholder Button
                // (GuideWidget does) leaves it a Button.
                else if (target.gameObject.TryGetComponent(out Selectable selectable) && selectable is Toggle toggle)
                {
                    Input.Click();
                    toggle.OnPointerClick(null);
                }
                else if (target.gameObject.TryGetComponent(out SkillBoardBtnUp skillButton))
                {
                    // A skill button casts on the pointer's release, which the host raises.
                    skillButton.OnMouseUp(null);
                }
                else
                {
                    Input.Click();
                    target.GetComponent<Button>().OnPointerClick(null);
                }
                wait = 10;
                return true;
            default:
                Console.WriteLine("unknown command: " + cmd);
                return true;
        }
    }

    // Transform.Find would make a missing child on a placeholder, so the path is walked by hand. A segment
    // "Name#N" is the N-th active child named Name, as `show` prints the second and later ones.
    private static Transform FindPath(Transform t, string path)
    {
        foreach (string segment in path.Split('/'))
        {
            Transform next = null;
            for (int i = 0; i < t.childCount && next == null; i++)
            {
                if (Segment(t, t.GetChild(i)) == segment) next = t.GetChild(i);
            }
            if (next == null) return null;
            t = next;
        }
        return t;
    }

    // An active child's name in a path: "Name", or "Name#N" for the N-th active child of that name (N from 2).
    private static string Segment(Transform parent, Transform child)
    {
        if (!child.gameObject.activeSelf) return null;
        int n = 0;
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform c = parent.GetChild(i);
            if (c.name == child.name && c.gameObject.activeSelf) n++;
            if (c == child) break;
        }
        return n > 1 ? child.name + "#" + n : child.name;
    }

    // Every active object under the UI root, a line each: its path and any Text content.
    public static string Show()
    {
        var sb = new StringBuilder();
        for (int i = 0; i < Helper.UIRoot.childCount; i++) Show(Helper.UIRoot, Helper.UIRoot.GetChild(i), "", sb);
        return sb.ToString();
    }

    private static void Show(Transform parent, Transform t, string parentPath, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        string path = parentPath + Segment(parent, t);
        t.gameObject.TryGetComponent(out Text text);
        sb.AppendLine(text != null && !string.IsNullOrEmpty(text.text) ? path + "  \"" + text.text + "\"" : path);
        for (int i = 0; i < t.childCount; i++) Show(t, t.GetChild(i), path + "/", sb);
    }
}
