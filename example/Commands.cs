// The host's commands: wait, press, axis, action, click, select, move, send, load and show.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    /// <summary>The scene object of that name, active or not; "Name#2" is the second of that name.</summary>
    public static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        int skip = parts.Length > 1 && int.TryParse(parts[1], out int n) ? n - 1 : 0;
        GameObject found = Engine.SceneObjects().Where(go => go.name == parts[0]).Skip(skip).FirstOrDefault();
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
                    // The one or two numbers end the line, so that an action's name may hold a space.
                    int numbers = words.Length > 3 && float.TryParse(words[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 2 : 1;
                    string name = string.Join(" ", words[1..^numbers]);
                    string[] path = name.Split('/');
                    (Scenes.input.FindActionMap(path[0])?.FindAction(path[^1]) ?? throw new ArgumentException("no action " + name)).value =
                        new Vector2(Number(words[^numbers]), numbers > 1 ? Number(words[^1]) : 0f);
                    return "";
                case "click": Find(words[1]).GetComponent<Button>().onClick.Invoke(); return "";
                case "select": EventSystem.current.SetSelectedGameObject(Find(words[1])); return "";
                case "move": Find(words[1]).transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4])); return "";
                case "send": Send(Find(words[1]), words[2], words.Length > 3 ? words[3] : null); return "";
                case "load": Engine.LoadNow(words[1]); return "";
                case "show": return words.Length > 1 ? Show.Of(Find(string.Join(" ", words.Skip(1)))) : Show.Scene();
                default: return "error: unknown command " + words[0] + "\n";
            }
        }
        catch (Exception e)
        {
            return "error: " + (e.InnerException ?? e).Message + "\n";
        }
    }

    /// <summary>
    /// Calls the method on each component of the object that has it, as SendMessage does: a number
    /// argument goes to its number parameter, an object name to its object parameter, the word
    /// itself to a text parameter, and the object's position to a position.
    /// </summary>
    static void Send(GameObject target, string method, string argument)
    {
        bool sent = false;
        foreach (Component script in target.GetComponents<Component>())
        {
            MethodInfo found = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (found == null) continue;
            object[] arguments = found.GetParameters().Select(p =>
                p.ParameterType == typeof(float) ? Number(argument) :
                p.ParameterType == typeof(GameObject) && !float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? Find(argument) :
                p.ParameterType == typeof(string) ? argument :
                p.ParameterType == typeof(Vector3) ? (object)target.transform.position : null).ToArray();
            found.Invoke(script, arguments);
            sent = true;
        }
        if (!sent) throw new ArgumentException(target.name + " has no method " + method);
    }
}
