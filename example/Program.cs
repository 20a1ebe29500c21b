// The start: plays Unity's part (builds the scene, runs the frames, passes the player's input, shows the screen as text).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads one command a line and turns each into simulated frames, input state, a reflective call on
/// a scene behaviour, or a text dump of what is on screen.
/// </summary>
public static class Program
{
    /// <summary>
    /// The fixed step that every simulated frame advances; Wait turns seconds into a count of these
    /// steps.
    /// </summary>
    const float Frame = 1f / 60f;

    /// <summary>
    /// Start runs before the first command so the scene exists. Commands come from the file named
    /// by the first argument, otherwise from standard input, until the input ends.
    /// </summary>
    public static void Main(string[] args)
    {
        Start();
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null) Run(line);
    }

    /// <summary>A fresh app start: the engine loads the gameplay scene.</summary>
    public static void Start()
    {
        // The engine is reset before the SDK manager restarts and the scene is rebuilt, so nothing
        // from an earlier start stays among the roots.
        Engine.Reset();
        Debug.isDebugBuild = true;
        PSDKMgr.Restart();
        // Every scene load the game asks for, whatever its name, rebuilds this same gameplay
        // scene.
        Engine.SceneBuilder = name => Scene.Build();
        Scene.Build();
    }

    public static void Wait(float seconds)
    {
        // The frame count is rounded to the nearest whole frame: 0.5 s gives 30 frames and 0.01 s
        // (0.6 frames) gives 1, while anything under half a frame runs none.
        for (int i = 0, frames = Mathf.RoundToInt(seconds / Frame); i < frames; i++) Engine.Frame(Frame);
    }

    public static void Run(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with '#' are skipped without being echoed.
        if (line.Length == 0 || line.StartsWith("#")) return;
        Console.WriteLine("> " + line);
        // The line splits into at most three words, so the third keeps its inner spaces and
        // reaches Click whole as the argument.
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait": Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            // Press and release only set the mouse state and run no frame, so the game sees the
            // change on the next frame a wait runs.
            case "press": Input.SetMouse(true); break;
            case "release": Input.SetMouse(false); break;
            case "back":
                Input.PressKey(KeyCode.Escape);
                // One frame runs right away so the Escape press is read while the key is down.
                Engine.Frame(Frame);
                break;
            case "app":
                // Any word other than "pause" is taken as a resume. The flag goes both to every
                // scene object and directly to the SDK manager.
                bool pause = words[1] == "pause";
                Engine.Broadcast("OnApplicationPause", pause);
                PSDKMgr.Instance.ApplicationPause(pause);
                break;
            case "network":
                // Any word other than "off" makes the network reachable over a local network.
                Application.internetReachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            case "click": Click(words[1], words.Length > 2 ? words[2] : null); break;
            case "show": Console.Write(Show()); break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    /// <summary>Calls a button's handler on the active scene object of that type (TYPE[NAME] picks it by name).</summary>
    public static void Click(string target, string argument)
    {
        // Parses TYPE[NAME].METHOD at the last dot. For "A[b].Go" the method is "Go", the type is
        // "A" and the name is "b". The name assumes the type part ends with ']', since the closing
        // character is dropped.
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), method = target.Substring(dot + 1), objectName = null;
        int bracket = typeName.IndexOf('[');
        if (bracket >= 0)
        {
            objectName = typeName.Substring(bracket + 1, typeName.Length - bracket - 2);
            typeName = typeName.Substring(0, bracket);
        }
        // A closed popup is opened by a button elsewhere, so its Show is reached while it is inactive.
        var component = Engine.FindAll<MonoBehaviour>(method == "Show").FirstOrDefault(c => c.GetType().Name == typeName && (objectName == null || c.name == objectName));
        if (component == null)
        {
            Console.WriteLine("nothing active of " + target.Substring(0, dot));
            return;
        }
        // Only public instance methods with that name and no more parameters than arguments given
        // (0 or 1) qualify. With an argument, a one-parameter overload is preferred over a
        // parameterless one.
        var handler = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(m => m.Name == method && m.GetParameters().Length <= (argument == null ? 0 : 1))
            .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
        // The Button fallback is used only when the method is literally "onClick" and the type has
        // no method of that name.
        if (handler == null && component is Button button && method == "onClick")
        {
            // A button wired in code: its listeners run.
            button.onClick.Invoke();
            return;
        }
        if (handler == null)
        {
            Console.WriteLine("no handler " + target);
            return;
        }
        // A toggle's handler reads the toggle, so tapping it flips it first (toggleSFX flips sfxToggle).
        var toggle = component.GetType().GetFields().FirstOrDefault(f => f.FieldType == typeof(Toggle)
            && string.Equals(method, "toggle" + f.Name.Replace("Toggle", ""), StringComparison.OrdinalIgnoreCase))?.GetValue(component) as Toggle;
        // The toggle flips before the handler is invoked, so the handler reads the new state.
        if (toggle != null) toggle.isOn = !toggle.isOn;
        // Every parameter is converted from the same single argument; a handler without parameters
        // gets an empty array.
        object[] values = handler.GetParameters().Select(p => Convert(argument, p.ParameterType)).ToArray();
        object result = Engine.Invoke(component, method, values);
        // A handler that returns a float enumerator is started as a coroutine, so it goes on over
        // the frames later commands run.
        if (result is System.Collections.Generic.IEnumerator<float> routine) MovementEffects.Timing.RunCoroutine(routine);
    }

    /// <summary>
    /// Enums parse by name, ignoring case; strings pass through unchanged; everything else converts
    /// with the invariant culture, so "1.5" becomes 1.5 whatever the machine's locale.
    /// </summary>
    static object Convert(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(string)) return text;
        return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The open windows and dialogs, then each active text.</summary>
    public static string Show()
    {
        var writer = new StringWriter();
        // Any BaseWindow, or any type whose name ends in "Popup", counts as open unless it has a
        // public field Visible holding false; a type without that field counts as open. Shop tabs
        // count only while Showing. Distinct collapses several instances of one type into one
        // name.
        var windows = Engine.FindAll<MonoBehaviour>().Where(c => (c is BaseWindow || c.GetType().Name.EndsWith("Popup")) && (c.GetType().GetField("Visible")?.GetValue(c) ?? true).Equals(true)
                || c is SausageRun.ShopComponents.ShopTab && ((SausageRun.ShopComponents.ShopTab)c).Showing)
            .Select(c => c.GetType().Name).Distinct();
        var gameplay = Singleton<GameplayUI>.Instance;
        // The game state prefix appears only when a GameplayUI singleton exists.
        writer.WriteLine("[screen] " + (gameplay == null ? "" : gameplay.CurrentState + "; ") + "open: " + string.Join(", ", windows));
        // Every text with content is listed, except those anywhere under a shop tab that is not
        // showing.
        foreach (var text in Engine.FindAll<Text>().Where(t => !string.IsNullOrEmpty(t.text) && !InHiddenShop(t.transform)))
            writer.WriteLine("  " + Path(text.transform) + ": " + text.text);
        return writer.ToString();
    }

    /// <summary>A shop tab that is not showing stays off the screen.</summary>
    static bool InHiddenShop(Transform t)
    {
        // The walk checks the object itself and then each ancestor up to the root.
        for (; t != null; t = t.parent)
            if (t.GetComponent<SausageRun.ShopComponents.ShopTab>() is SausageRun.ShopComponents.ShopTab tab && !tab.Showing) return true;
        return false;
    }

    /// <summary>
    /// Gives the object's name with at most two ancestors before it: a text C under B under A under
    /// a root prints "A/B/C".
    /// </summary>
    static string Path(Transform t)
    {
        string path = t.name;
        for (int i = 0; i < 2 && t.parent != null; i++)
        {
            t = t.parent;
            path = t.name + "/" + path;
        }
        return path;
    }
}
