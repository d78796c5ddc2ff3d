// The host's commands: wait, press, axis, action, click, select, move, send, load and show.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    /// <summary>The scene object of that name, active or not.</summary>
    public static GameObject Find(string name)
    {
        GameObject found = Engine.SceneObjects().FirstOrDefault(go => go.name == name);
        if (found == null) throw new ArgumentException("no object named " + name);
        return found;
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        try
        {
            switch (words[0])
            {
                case "wait": Engine.Run(Number(words[1])); return "";
                case "press": Input.Press(Enum.Parse<KeyCode>(words[1])); return "";
                case "axis": Input.SetAxis(words[1], Number(words[2])); return "";
                case "action":
                    string[] path = words[1].Split('/');
                    Scenes.input.FindActionMap(path[0]).FindAction(path[1]).value =
                        new Vector2(Number(words[2]), words.Length > 3 ? Number(words[3]) : 0f);
                    return "";
                case "click": Find(words[1]).GetComponent<Button>().onClick.Invoke(); return "";
                case "select": EventSystem.current.SetSelectedGameObject(Find(words[1])); return "";
                case "move": Find(words[1]).transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4])); return "";
                case "send": Find(words[1]).SendMessage(words[2], words.Length > 3 ? Find(words[3]) : null); return "";
                case "load": Engine.LoadNow(words[1]); return "";
                case "show": return words.Length > 1 ? Show.Of(Find(words[1])) : Show.Scene();
                default: return "error: unknown command " + words[0] + "\n";
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is NullReferenceException)
        {
            return "error: " + e.Message + "\n";
        }
    }
}
