// The lines the start reads:
//   Component.Method [args]  calls that method on the scene's component (as a button's listener does)
//   click Name               clicks the Button on the object named Name, or taps it if it has a collider
//   wait Seconds             runs frames for that long
//   scene Name               loads a scene
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
    public static void Run(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait":
                EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return;
            case "scene":
                SceneManager.LoadScene(rest);
                return;
            case "click":
                Click(rest);
                return;
        }
        int dot = words[0].IndexOf('.');
        if (dot > 0) Call(words[0].Substring(0, dot), words[0].Substring(dot + 1), words.Skip(1).ToArray());
        else Console.WriteLine("Unknown command: " + line);
    }

    // A Button is clicked; an object with an enabled collider is tapped (OnMouseUpAsButton).
    static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        Button button = target?.GetComponent<Button>();
        Collider2D collider = target?.GetComponent<Collider2D>();
        try
        {
            if (button != null) button.OnPointerClick(null);
            else if (collider != null && collider.enabled) target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            else Console.WriteLine($"No button named {name}");
        }
        catch (Exception e)
        {
            // As Unity's event system does, a script's exception is logged and the game goes on.
            Debug.LogException(e);
        }
    }

    static void Call(string type, string method, string[] args)
    {
        Component target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true)
            .OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1)
            .FirstOrDefault(c => c.GetType().Name == type);
        MethodInfo m = target?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= args.Length &&
                x.GetParameters().Skip(args.Length).All(p => p.IsOptional));
        if (m == null)
        {
            Console.WriteLine($"No {type}.{method} taking {args.Length} argument(s) in the scene");
            return;
        }
        object[] values = m.GetParameters().Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        try { m.Invoke(target, values); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    static object Parse(string text, Type type) =>
        type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
}
