// The host's part: registers the build list, loads scene 0 and plays frames from typed commands,
// one a line, printing a status line after each:
//   N [input ...]            run N frames holding KeyCodes, buttons, Axis=value (Mouse_X=0.5), touch=x,y[,finger]
//   call Object Method [arg] call a behaviour's method as a UI control does (arg: number, true/false,
//                            or a Slider object's name, with =value to move it first)
//   show Object              print the object (a name, or a path such as Player/Camera) and its
//                            components' state
//   type Validator keys      type the keys into an empty field with that TMP_InputValidator
//   quit
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public static void Main()
    {
        Scenes.Register();
        Engine.LoadScene(0);
        Engine.Frames(1);
        Console.WriteLine(Status());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            if (line.Trim() != "") Console.WriteLine(Run(line));
    }

    // Runs one command and returns what it prints after the log lines: its output and the status.
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string output = "";
        try
        {
            if (words[0] == "call") output = Call(Find(words[1]), words[2], words.Length > 3 ? words[3] : null);
            else if (words[0] == "show") output = Show(Find(string.Join(" ", words.Skip(1))));
            else if (words[0] == "type") output = TypeKeys(words[1], line.Trim().Split(' ', 3).ElementAtOrDefault(2) ?? "");
            else Frames(int.Parse(words[0]), words.Skip(1));
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            output = "? " + e.Message + "\n";
        }
        return output + Status();
    }

    static void Frames(int count, System.Collections.Generic.IEnumerable<string> inputs)
    {
        foreach (string input in inputs)
        {
            string[] pair = input.Split('=');
            if (pair[0] == "touch")
            {
                string[] xy = pair[1].Split(',');
                int finger = xy.Length > 2 ? int.Parse(xy[2]) : Enumerable.Range(0, 10).First(i => !Engine.Touches.ContainsKey(i));
                Engine.Touches[finger] = new Vector2(Number(xy[0]), Number(xy[1]));
            }
            else if (pair.Length == 2) Engine.Axes[pair[0].Replace('_', ' ')] = Number(pair[1]);
            else Engine.Held.Add(input);
        }
        Engine.Frames(count);
        Engine.Release();
    }

    static float Number(string s) { return float.Parse(s, Invariant); }

    // A scene object by name, active or not, or by a path from it (Player/Camera/Gun).
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        Transform t = Engine.SceneObjects().FirstOrDefault(g => g.name == names[0])?.transform;
        foreach (string name in names.Skip(1)) t = t?.Find(name);
        return t?.gameObject ?? throw new ArgumentException("no object " + path);
    }

    static string Call(GameObject target, string method, string arg)
    {
        foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            if (m == null) continue;
            ParameterInfo[] parameters = m.GetParameters();
            object[] args = parameters.Length == 0 ? null : new[] { Argument(parameters[0].ParameterType, arg) };
            m.Invoke(b, args);
            return "";
        }
        throw new ArgumentException("no method " + method + " on " + target.name);
    }

    static object Argument(Type type, string arg)
    {
        if (type == typeof(bool)) return bool.Parse(arg);
        if (type == typeof(int)) return int.Parse(arg, Invariant);
        if (type == typeof(float)) return Number(arg);
        string[] pair = arg.Split('=');
        Slider slider = Find(pair[0]).GetComponent<Slider>();
        if (pair.Length == 2) slider.value = Number(pair[1]);
        return slider;
    }

    public static string Show(GameObject g)
    {
        var s = new StringBuilder();
        s.AppendLine(g.name + ": active " + g.activeSelf + ", position " + g.transform.position + ", rotation " + g.transform.eulerAngles);
        foreach (Component c in g.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            s.Append("  " + c.GetType().Name + ":");
            if (c.GetType().GetMethod("ToString").DeclaringType == c.GetType()) s.Append(" " + c);
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        s.Append(" " + f.Name + "=" + Text(f.GetValue(c)));
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (p.GetIndexParameters().Length == 0 && p.PropertyType.IsValueType) s.Append(" " + p.Name + "=" + Text(p.GetValue(c)));
            }
            s.AppendLine();
        }
        return s.ToString();
    }

    // Types into a field as TextMeshPro's input field does with a custom validator: each key goes
    // through Validate, and the field takes back the text and caret that the validator leaves.
    static string TypeKeys(string validator, string keys)
    {
        var v = (TMPro.TMP_InputValidator)Activator.CreateInstance(typeof(TMPro.TMP_DigitValidator).Assembly.GetType("TMPro." + validator)
            ?? throw new ArgumentException("no validator " + validator));
        string text = "";
        int caret = 0;
        foreach (char key in keys) v.Validate(ref text, ref caret, key);
        return "text \"" + text + "\", caret " + caret + "\n";
    }

    static string Text(object value)
    {
        if (value is UnityEngine.Object o) return o == null ? "null" : o is Component ? o.name + ":" + o.GetType().Name : o.ToString();
        if (value is float f) return f.ToString("0.###", Invariant);
        if (value is string) return "\"" + value + "\"";
        if (value is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Select(Text)) + "]";
        if (value != null && value.GetType().IsDefined(typeof(SerializableAttribute)) && value.GetType().IsClass)
            return "{" + string.Join(" ", value.GetType().GetFields().Select(f => f.Name + "=" + Text(f.GetValue(value)))) + "}";
        return value == null ? "null" : Convert.ToString(value, Invariant);
    }

    public static string Status()
    {
        string status = SceneManager.GetActiveScene().name;
        GameObject player = GameManager.instance != null ? GameManager.instance.playerInstance : null;
        GameObject ui = Engine.SceneObjects().FirstOrDefault(g => g.name == "UI");
        if (player == null || ui == null) return status;
        return status + " | player " + player.transform.position + " | health " + Text(ui.transform.Find("HealthFill").localScale.x)
            + " | heat " + Text(ui.transform.Find("HeatFill").localScale.x) + " | kills " + DataManager.EnemiesKilled
            + " | text \"" + ui.transform.Find("UIText").GetComponent<TMPro.TMP_Text>().text + "\" | paused " + DataManager.GamePaused;
    }
}
