// What the player does, as a device and Unity's event system would: a number runs that many frames; a key's name
// (A, D, W, Space, B, V, N, M, Escape...) presses that key for a frame; the name of a button's object taps it, and
// a toggle's name flips it; "name = value" moves a slider or types into an input field; "name#2" is the second
// active control of that name, in the order "screen" lists them; "screen" shows the active pages, the texts and
// controls on them and the enemies standing. An exception in a control's handler is logged, and the game goes on.
using System;
using System.Collections.Generic;
using System.Globalization;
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
        int equals = line.IndexOf('=');
        bool done = equals > 0 ? Set(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim()) : Tap(line);
        if (done) return "";
        return equals > 0 ? "no active slider or input field named '" + line.Substring(0, equals).Trim() + "'" : "no key or active button or toggle named '" + line + "'";
    }

    /// <summary>Taps the active, interactable button whose object has this name (a toggle flips), in the next frame.</summary>
    public static bool Tap(string name)
    {
        var control = (Selectable)Find<Button>(name) ?? Find<Toggle>(name);
        if (control == null) return false;
        Handle(() =>
        {
            if (control is Button button) button.onClick.Invoke();
            else ((Toggle)control).isOn = !((Toggle)control).isOn;
        });
        return true;
    }

    /// <summary>Moves the named slider to a value, or types the text into the named input field, in the next frame.</summary>
    public static bool Set(string name, string value)
    {
        var control = (Selectable)Find<Slider>(name) ?? Find<InputField>(name);
        float number = 0f;
        if (control == null || (control is Slider && !float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))) return false;
        Handle(() =>
        {
            if (control is Slider slider) slider.value = number;
            else ((InputField)control).text = value;
        });
        return true;
    }

    /// <summary>Unity's event system handles the touch in a frame's update; it logs an exception in a handler and goes on.</summary>
    static void Handle(Action action)
    {
        EngineLoop.Step(1, () =>
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        });
    }

    /// <summary>The active, interactable controls of a kind, as "screen" lists them, with their names ("name#2" for
    /// the second of a name).</summary>
    static List<KeyValuePair<string, T>> Controls<T>() where T : Selectable
    {
        var controls = Object.FindObjectsOfType<T>().Where(c => c.interactable).ToList();
        return controls.Select((c, i) =>
        {
            int count = controls.Count(o => o.name == c.name), nth = controls.Take(i + 1).Count(o => o.name == c.name);
            return new KeyValuePair<string, T>(count > 1 ? c.name + "#" + nth : c.name, c);
        }).ToList();
    }

    static T Find<T>(string name) where T : Selectable
    {
        var controls = Controls<T>();
        return controls.FirstOrDefault(c => c.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value
            ?? controls.FirstOrDefault(c => c.Value.name.Equals(name, StringComparison.OrdinalIgnoreCase)).Value;
    }

    /// <summary>The screen as a player would see it: the active pages, their texts, the enemies standing, and the controls.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        sb.AppendLine("pages: " + string.Join(", ", Object.FindObjectsOfType<PageBase>().Select(p => p.GetType().Name).Distinct()));
        var texts = Object.FindObjectsOfType<Text>().Select(t => t.text)
            .Concat(Object.FindObjectsOfType<TMPro.TMP_Text>().Select(t => t.text))
            .Where(t => !string.IsNullOrEmpty(t));
        sb.AppendLine("texts: " + string.Join(" | ", texts));
        sb.AppendLine("enemies: " + string.Join(", ", Object.FindObjectsOfType<Enemy>().Where(e => e.IsLive).Select(e => e.name + " " + Mathf.CeilToInt(e.CurrentHp) + " hp")));
        sb.AppendLine("buttons: " + string.Join(", ", Controls<Button>().Select(c => c.Key)));
        sb.AppendLine("toggles: " + string.Join(", ", Controls<Toggle>().Select(c => c.Key + (c.Value.isOn ? " (on)" : " (off)"))));
        sb.AppendLine("sliders: " + string.Join(", ", Controls<Slider>().Select(c => c.Key + " = " + c.Value.value.ToString(CultureInfo.InvariantCulture))));
        sb.Append("inputs: " + string.Join(", ", Controls<InputField>().Select(c => c.Key + " = '" + c.Value.text + "'")));
        return sb.ToString();
    }
}
