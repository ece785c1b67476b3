// The lines the start reads:
//   Component.Method [args]  calls that public method on the scene's component (as a button's listener does); an
//                            object argument is given as JSON, and each callback it must give prints what it is handed;
//                            what only a paid purchase grants (InAppManager) is not called
//   click Name               clicks the Button on the object named Name, or taps it if it has a collider in view
//   type Name text           types the text into the InputField on the object named Name, and presses enter
//   touch X Y                puts the finger down at (or moves it to) the world point X Y, held from then on
//   release                  lifts the finger
//   wait Seconds             runs frames for that long
//   scene Name               loads a scene
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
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
            case "type":
                Type(words.Length > 1 ? words[1] : "", string.Join(" ", words.Skip(2)));
                return;
            case "touch":
                Touch(words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray());
                return;
            case "release":
                Input.Release();
                return;
        }
        int dot = words[0].IndexOf('.');
        if (dot > 0) Call(words[0].Substring(0, dot), words[0].Substring(dot + 1), Arguments(line.Trim().Substring(words[0].Length)));
        else Console.WriteLine("Unknown command: " + line);
    }

    // A Button is clicked when active and interactable; an active object with an enabled collider is tapped
    // (OnMouseUpAsButton) when it is in the main camera's view.
    static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        Button button = target?.GetComponent<Button>();
        Collider2D collider = target?.GetComponent<Collider2D>();
        try
        {
            if (button != null)
            {
                if (button.isActiveAndEnabled && button.IsInteractable()) button.OnPointerClick(null);
                else Console.WriteLine($"The button {name} can't be clicked now");
            }
            else if (collider != null && collider.enabled && InView(target.transform.position)) target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            else Console.WriteLine($"No button named {name} in view");
        }
        catch (Exception e)
        {
            // As Unity's event system does, a script's exception is logged and the game goes on.
            Debug.LogException(e);
        }
    }

    static bool InView(Vector3 position)
    {
        Camera camera = Camera.main;
        if (camera == null) return false;
        Vector3 screen = camera.WorldToScreenPoint(position);
        return screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height;
    }

    // The finger at the world point, where the main camera shows it on the screen.
    static void Touch(float[] point)
    {
        if (point.Length != 2 || Camera.main == null) Console.WriteLine("touch takes X Y, in a scene with a camera");
        else Input.TouchAt(Camera.main.WorldToScreenPoint(new Vector3(point[0], point[1], 0)));
    }

    // The player types into the field and presses enter: its text, then onEndEdit.
    static void Type(string name, string text)
    {
        InputField field = GameObject.Find(name)?.GetComponent<InputField>();
        if (field == null || !field.isActiveAndEnabled || !field.IsInteractable())
        {
            Console.WriteLine($"No field named {name} to type in");
            return;
        }
        field.text = text;
        try { field.onEndEdit.Invoke(text); }
        catch (Exception e) { Debug.LogException(e); }
    }

    static void Call(string type, string method, string[] args)
    {
        Component target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true)
            .OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1)
            .FirstOrDefault(c => c.GetType().Name == type);
        var candidates = target == null ? new MethodInfo[0] : target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .Where(x => x.Name == method && Given(x).Count() >= args.Length && Given(x).Skip(args.Length).All(p => p.IsOptional));
        foreach (MethodInfo m in candidates)
        {
            object[] values;
            try { values = Values(m, args, type + "." + method); }
            catch (Exception e) when (e is FormatException || e is JsonException || e is InvalidCastException || e is OverflowException || e is ArgumentException) { continue; }
            if (PurchaseGrant(type + "." + method, values))
            {
                Console.WriteLine($"No {type}.{method} for a line: only a paid purchase grants it");
                return;
            }
            try { m.Invoke(target, values); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return;
        }
        Console.WriteLine($"No {type}.{method} taking {args.Length} argument(s) in the scene");
    }

    // What InAppManager grants on a paid purchase and nothing else calls, and any change made with a purchase's reason.
    static readonly string[] purchaseGrants = { "SubscriptionManager.GetSubscription", "ItemManager.SetVip", "Manager.UpdateEventCoin" };

    static bool PurchaseGrant(string name, object[] values) => purchaseGrants.Contains(name)
        || values.Any(v => v is CollectGold.IAP || v is CollectCrystal.IAP || v is CollectChest.IAP);

    // The parameters a line gives: all but the callbacks.
    static IEnumerable<ParameterInfo> Given(MethodInfo m) => m.GetParameters().Where(p => !typeof(Delegate).IsAssignableFrom(p.ParameterType));

    static object[] Values(MethodInfo m, string[] args, string name)
    {
        int next = 0;
        return m.GetParameters().Select(p =>
            !typeof(Delegate).IsAssignableFrom(p.ParameterType) ? (next < args.Length ? Parse(args[next++], p.ParameterType) : p.DefaultValue) :
            p.IsOptional ? p.DefaultValue : Printer(p.ParameterType, name + " " + p.Name)).ToArray();
    }

    static object Parse(string text, Type type)
    {
        if (text.StartsWith("{") || text.StartsWith("[") || text.StartsWith("\"")) return JsonConvert.DeserializeObject(text, type);
        return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    // A callback of that type that prints what it is handed.
    static Delegate Printer(Type type, string name)
    {
        ParameterExpression[] parameters = type.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
        Expression values = Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object))));
        Expression print = Expression.Call(typeof(Commands).GetMethod(nameof(Print), BindingFlags.Static | BindingFlags.NonPublic), Expression.Constant(name), values);
        return Expression.Lambda(type, print, parameters).Compile();
    }

    static void Print(string name, object[] values)
    {
        string shown = string.Join(", ", values.Select(v => JsonConvert.SerializeObject(v, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore })));
        Console.WriteLine(name + ": " + shown);
    }

    // The words of a line's arguments; a JSON object, array or string is one word, spaces and all.
    static string[] Arguments(string text)
    {
        var words = new List<string>();
        var word = new StringBuilder();
        int depth = 0;
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '\\' && i + 1 < text.Length) word.Append(c).Append(text[++i]);
                else { word.Append(c); quoted = c != '"'; }
                continue;
            }
            if (char.IsWhiteSpace(c) && depth == 0)
            {
                if (word.Length > 0) words.Add(word.ToString());
                word.Clear();
                continue;
            }
            if (c == '"') quoted = true;
            else if (c == '{' || c == '[') depth++;
            else if (c == '}' || c == ']') depth--;
            word.Append(c);
        }
        if (word.Length > 0) words.Add(word.ToString());
        return words.ToArray();
    }
}
