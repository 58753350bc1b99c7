// What the player does, as a device would: a number runs that many frames; a key's name (A, D, W, Space,
// B, V, N, M, Escape...) presses that key for a frame; the name of a button's object taps it; "screen"
// shows the active pages and the texts and buttons on them.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public static string Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0) return "";
        if (int.TryParse(line, out int frames))
        {
            EngineLoop.Step(frames);
            return "";
        }
        if (line.Equals("screen", StringComparison.OrdinalIgnoreCase)) return Screen();
        if (Enum.TryParse(line, true, out KeyCode key) && !int.TryParse(line, out _))
        {
            Input.PressKey(key);
            EngineLoop.Step(1);
            return "";
        }
        if (Tap(line))
        {
            EngineLoop.Step(1);
            return "";
        }
        return "no key or active button named '" + line + "'";
    }

    /// <summary>Taps the active, interactable button whose object has this name.</summary>
    public static bool Tap(string name)
    {
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name.Equals(name, StringComparison.OrdinalIgnoreCase) && b.interactable);
        if (button == null) return false;
        button.onClick.Invoke();
        return true;
    }

    /// <summary>The screen as a player would see it: the active pages, then their texts and buttons.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        sb.AppendLine("pages: " + string.Join(", ", Object.FindObjectsOfType<PageBase>().Select(p => p.GetType().Name).Distinct()));
        var texts = Object.FindObjectsOfType<Text>().Select(t => t.text)
            .Concat(Object.FindObjectsOfType<TMPro.TMP_Text>().Select(t => t.text))
            .Where(t => !string.IsNullOrEmpty(t));
        sb.AppendLine("texts: " + string.Join(" | ", texts));
        sb.Append("buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Where(b => b.interactable).Select(b => b.name)));
        return sb.ToString();
    }
}
