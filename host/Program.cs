using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The example host: plays the engine's part (screen, assets, scenes, player loop) and passes typed commands to the game.
public static class Program
{
    public static int Main()
    {
        EngineHost.SetScreen(1080, 1920);
        Scenes.Register();
        SceneManager.LoadScene("Preloader");
        EngineHost.Run(3);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            try
            {
                if (!Execute(line)) break;
            }
            catch (Exception e)
            {
                Report("error: " + line + ": " + e.Message);
            }
        }
        EngineHost.ApplicationPause(true);
        EngineHost.ApplicationQuit();
        return 0;
    }

    private static void Report(string text)
    {
        Console.WriteLine("[host] " + text);
    }

    // Runs one command; false on quit.
    private static bool Execute(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        string command = parts[0];
        switch (command)
        {
            case "quit":
                return false;
            case "wait":
                float seconds;
                if (parts.Length != 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    Report("usage: wait <seconds>");
                else
                    EngineHost.Run(seconds);
                return true;
            case "show":
                if (parts.Length == 1)
                {
                    foreach (GameObject root in EngineHost.Roots())
                        if (root.activeSelf) Show(root, 0);
                }
                else
                {
                    GameObject go = Find(line.Substring(5).Trim());
                    if (go != null) Show(go, 0);
                }
                return true;
            case "click":
                if (parts.Length < 2) Report("usage: click <name>");
                else Click(line.Substring(6).Trim());
                break;
            case "drag":
                if (parts.Length != 3) Report("usage: drag <name> <target>");
                else Drag(parts[1], parts[2]);
                break;
            case "key":
                KeyCode key;
                if (parts.Length != 2 || !Enum.TryParse(parts[1], out key)) Report("unknown key: " + line);
                else EngineHost.PressKey(key);
                break;
            case "pause":
            case "resume":
                EngineHost.ApplicationPause(command == "pause");
                break;
            case "send":
                if (parts.Length < 3)
                {
                    Report("usage: send <object> <method> [argument]");
                    break;
                }
                GameObject target = Find(parts[1]);
                if (target != null) target.SendMessage(parts[2], parts.Length > 3 ? parts[3] : null);
                break;
            default:
                Report("unknown command: " + line);
                return true;
        }
        EngineHost.Run(1);
        return true;
    }

    // The first active object of that name in hierarchy order; "A/B" is a B under an A.
    private static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        foreach (GameObject root in EngineHost.Roots())
        {
            GameObject found = Find(root, names);
            if (found != null) return found;
        }
        Report("unknown object: " + path);
        return null;
    }

    private static GameObject Find(GameObject go, string[] names)
    {
        if (!go.activeSelf) return null;
        if (go.name == names[names.Length - 1] && HasAncestors(go.transform, names)) return go;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject found = Find(go.transform.GetChild(i).gameObject, names);
            if (found != null) return found;
        }
        return null;
    }

    private static bool HasAncestors(Transform t, string[] names)
    {
        int i = names.Length - 2;
        for (Transform p = t.parent; p != null && i >= 0; p = p.parent)
            if (p.name == names[i]) i--;
        return i < 0;
    }

    private static void Show(GameObject go, int depth)
    {
        StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        Text text = go.GetComponent<Text>();
        if (text != null) line.Append(" \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
        Image image = go.GetComponent<Image>();
        if (image != null && image.overrideSprite != null) line.Append(" (").Append(image.overrideSprite.name).Append(')');
        Button button = go.GetComponent<Button>();
        if (button != null && !button.interactable) line.Append(" [off]");
        Console.WriteLine(line.ToString());
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (child.activeSelf) Show(child, depth + 1);
        }
    }

    private static EventSystem Events()
    {
        return UnityEngine.Object.FindObjectOfType<EventSystem>();
    }

    private static bool IsUnder(GameObject hit, GameObject go)
    {
        for (Transform t = hit == null ? null : hit.transform; t != null; t = t.parent)
            if (t.gameObject == go) return true;
        return false;
    }

    // The world rect of a UI object, else of its first active descendant that has an area (a card in the waste has
    // no size of its own; its content has).
    private static List<RectTransform> Rects(GameObject go)
    {
        List<RectTransform> rects = new List<RectTransform>();
        foreach (RectTransform rt in go.GetComponentsInChildren<RectTransform>())
        {
            Rect r = rt.rect;
            if (r.width > 0 && r.height > 0) rects.Add(rt);
        }
        return rects;
    }

    private static Vector2 Corner(RectTransform rt, float fx, float fy)
    {
        Rect r = rt.rect;
        Vector3 p = rt.TransformPoint(new Vector3(r.x + r.width * fx, r.y + r.height * fy, 0));
        return new Vector2(p.x, p.y);
    }

    // A point of the object's rect where the object (or something in it) is what a tap hits: the centre, else a grid.
    private static bool FindPoint(GameObject go, out Vector2 point, out Vector2 centre)
    {
        EventSystem input = Events();
        foreach (RectTransform rt in Rects(go))
        {
            centre = Corner(rt, 0.5f, 0.5f);
            point = centre;
            if (IsUnder(input.RaycastTopmost(point), go)) return true;
            const int n = 16;
            for (int y = n - 1; y >= 0; y--)
                for (int x = 0; x < n; x++)
                {
                    point = Corner(rt, (x + 0.5f) / n, (y + 0.5f) / n);
                    if (IsUnder(input.RaycastTopmost(point), go)) return true;
                }
        }
        point = centre = Vector2.zero;
        return false;
    }

    private static void Click(string name)
    {
        GameObject go = Find(name);
        if (go == null) return;
        Vector2 point, centre;
        if (!FindPoint(go, out point, out centre)) Report("not clickable: " + name);
        else if (!Events().Click(point)) Report((Events().enabled ? "not handled: click " : "input dropped: click ") + name);
    }

    private static void Drag(string name, string targetName)
    {
        GameObject go = Find(name), target = Find(targetName);
        if (go == null || target == null) return;
        List<RectTransform> targetRects = Rects(target);
        Vector2 from, centre;
        if (!FindPoint(go, out from, out centre) || targetRects.Count == 0)
        {
            Report("not draggable: " + name + " " + targetName);
            return;
        }
        Vector2 targetCentre = Corner(targetRects[0], 0.5f, 0.5f);
        Vector2 to = new Vector2(from.x + targetCentre.x - centre.x, from.y + targetCentre.y - centre.y);
        if (!Events().Drag(from, to)) Report((Events().enabled ? "not handled: drag " : "input dropped: drag ") + name);
    }
}
