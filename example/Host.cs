using System;
using System.Globalization;
using System.Linq;
using CodeMonkey.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns one line of words into one frame of input. Words: left, right (the horizontal axis),
/// jump, esc, f, q, w, e, 1..9, click, rclick, "mouse X Y" (a world point), "scroll up|down",
/// "press NAME [N]" (click the N-th button of that name), "slide NAME VALUE", look (print where
/// the player and enemies are), "wait N" (N empty frames), and a last "xN" that holds the line's
/// axis for N frames. A line starting with # is a comment.
/// </summary>
public static class Host
{
    static readonly CultureInfo inv = CultureInfo.InvariantCulture;

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length > 0 && words[0].StartsWith("#")) return;
        int frames = 1;
        if (words.Length > 0 && words[^1].Length > 1 && words[^1][0] == 'x' && int.TryParse(words[^1].Substring(1), out int n))
        {
            frames = n;
            words = words[..^1];
        }
        float axis = 0;
        for (int i = 0; i < words.Length; i++)
        {
            string w = words[i];
            switch (w)
            {
                case "left": axis = -1; break;
                case "right": axis = 1; break;
                case "jump": Input.PressButton("Jump"); Input.PressKey(KeyCode.Space); break;
                case "esc": Input.PressKey(KeyCode.Escape); break;
                case "f": Input.PressKey(KeyCode.F); break;
                case "q": Input.PressKey(KeyCode.Q); break;
                case "w": Input.PressKey(KeyCode.W); break;
                case "e": Input.PressKey(KeyCode.E); break;
                case "click": Input.PressKey(KeyCode.Mouse0); break;
                case "rclick": Input.PressKey(KeyCode.Mouse1); break;
                case "mouse":
                    Vector3 world = new Vector3(float.Parse(words[++i], inv), float.Parse(words[++i], inv));
                    Input.mousePosition = Camera.main.WorldToScreenPoint(world);
                    break;
                case "scroll": Input.mouseScrollDelta = new Vector2(0, words[++i] == "up" ? 1 : -1); break;
                case "press":
                    string button = words[++i];
                    if (i + 1 < words.Length && int.TryParse(words[i + 1], out int nth)) { i++; Press(button, nth); }
                    else Press(button);
                    break;
                case "slide":
                    string sliderName = words[++i];
                    Slider slider = Named<Slider>(sliderName);
                    float value = float.Parse(words[++i], inv);
                    if (slider == null) Engine.Log($"[host] no slider '{sliderName}'");
                    else slider.value = value;
                    break;
                case "look": Look(); break;
                case "wait": frames = int.Parse(words[++i]); break;
                default:
                    if (w.Length == 1 && char.IsDigit(w[0])) { Input.inputString = w; Input.PressKey(KeyCode.Alpha0 + (w[0] - '0')); }
                    else Engine.Log($"[host] unknown word '{w}'");
                    break;
            }
        }
        for (int f = 0; f < frames && !Engine.QuitRequested; f++)
        {
            if (axis != 0) Input.SetAxis("Horizontal", axis);
            Engine.Frame();
        }
    }

    /// <summary>Clicks the index-th active button of that name, as a mouse click on it would.</summary>
    public static void Press(string name, int index = 1)
    {
        Button_UI button = Named<Button_UI>(name, index);
        if (button == null) Engine.Log($"[host] no button '{name}'");
        else button.ClickFunc?.Invoke();
    }

    /// <summary>The index-th component of that type on an active object of that name, or null.</summary>
    static T Named<T>(string name, int index = 1) where T : Component =>
        Engine.Live().Where(g => g.name == name && g.activeInHierarchy)
            .Select(g => g.GetComponent<T>()).Where(c => c != null).Skip(index - 1).FirstOrDefault();

    /// <summary>What a player would see: who is where, spells in flight, pickups, the inventory, the slots and the texts.</summary>
    static void Look()
    {
        foreach (GameObject g in Engine.Live().Where(g => g.activeInHierarchy))
        {
            Player p = g.GetComponent<Player>();
            if (g.CompareTag("Player") || g.CompareTag("Enemy"))
                Engine.Log($"[look] {g.name} at {g.transform.position}{(p != null ? $", health {p.GetHealth()}" : "")}");
            else if (g.GetComponent<SpellComponent>() != null || g.GetComponent<EnemySpellScript>() != null)
                Engine.Log($"[look] {g.transform.parent.name} at {g.transform.position}");
            else if (g.GetComponent<ItemWorld>() is ItemWorld pickup)
                Engine.Log($"[look] pickup {pickup.GetItem().itemType} x{pickup.GetItem().amount} at {g.transform.position}");
            else if (g.name == "Item_img" && g.GetComponent<Image>().sprite != null)
                Engine.Log($"[look] {g.transform.parent.name}: {g.GetComponent<Image>().sprite.name}");
            else if (g.transform.Find("Item_Text") is Transform amount)
                Engine.Log($"[look] inventory slot: {g.transform.Find("Item_Image").GetComponent<Image>().sprite?.name} {amount.GetComponent<TextMeshProUGUI>().text}");
            else if (g.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI t && t.text != "" && g.name != "Item_Text")
                Engine.Log($"[look] {g.name}: {t.text}");
        }
    }
}
