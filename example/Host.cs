/*
 * Drives the game from typed text. Start fills the wiring tables and registers the scenes and view
 * prefabs, then builds the first scene, so it must run before any command. Command splits a line
 * into words, dispatches on the first word, and each action steps the frame loop afterwards so its
 * effects play out before the reply is built. Call reaches components by reflection, Drag and
 * Click send mouse messages through the main camera's screen space, Tap presses UI controls, and
 * Show reads the live scene back as text.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// What the engine does for the game: the start, the frame loop and the typed commands.
public static class Host
{
    /// <summary>
    /// Both Register calls fill the Wiring tables that Wiring.Scene reads while composing
    /// FirstScene's object, so they must come first.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        Views.Register();
        Wiring.Scene(("FirstScene", new[] { typeof(FirstScene) }));
    }

    public static void Frames(int n)
    {
        EngineHost.Step(n);
    }

    public static string Command(string line)
    {
        // Empty entries are dropped, so "frames  10" still gives ["frames", "10"]; Program skips
        // blank lines, so parts[0] exists.
        var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "frames":
                Frames(int.Parse(parts[1]));
                return "frame " + Time.frameCount;
            case "call":
                // "call Board.Reset 3 x" gives the target "Board.Reset" and the arguments ["3",
                // "x"].
                return Call(parts[1], parts.Skip(2).ToArray());
            case "drag":
                Drag(parts[1], Float(parts[2]), Float(parts[3]));
                return "dropped " + parts[1];
            case "click":
                Click(parts[1], parts.Length > 2 ? int.Parse(parts[2]) : 0);
                return "clicked " + parts[1];
            case "tap":
                return Tap(parts[1], parts.Length > 2 ? int.Parse(parts[2]) : 0);
            case "type":
                // The words after the field name are joined with single spaces, so runs of spaces
                // in the typed text collapse to one.
                Find(parts[1], 0).GetComponent<Text>().text = string.Join(" ", parts.Skip(2));
                return "typed " + parts[1];
            case "scene":
                SceneManager.LoadScene(parts[1]);
                // LoadScene takes effect on a later frame, so a few frames are stepped before the
                // active scene's name is read.
                Frames(5);
                return "scene " + SceneManager.GetActiveScene().name;
            case "show":
                return Show();
        }
        // Any unknown first word falls through to this usage line; "quit" is handled by Program's
        // loop.
        return "commands: frames N | call Type.Method args | drag Object x y | click Object [button] | tap Object [index] | type Field text | scene Name | show | quit";
    }

    static float Float(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    public static Type FindType(string name)
    {
        // The game's assembly is searched first, so a short name found in both assemblies resolves
        // to the game's type.
        foreach (var asm in new[] { typeof(FirstScene).Assembly, typeof(MonoBehaviour).Assembly })
        {
            var t = asm.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (t != null) return t;
        }
        throw new ArgumentException("no type " + name);
    }

    // Calls a method on the active component of that type (or a static one), as a wired button would.
    public static string Call(string target, string[] args)
    {
        // Splitting at the last dot lets "Ns.Type.Method" resolve the type "Ns.Type"; a target
        // with no dot makes Substring throw.
        int dot = target.LastIndexOf('.');
        var type = FindType(target.Substring(0, dot));
        string name = target.Substring(dot + 1);
        // Overloads are told apart only by argument count, and the first match wins, private
        // methods included.
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length)
            ?? throw new ArgumentException("no method " + target + " with " + args.Length + " arguments");
        object instance = null;
        if (!method.IsStatic)
        {
            instance = UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault()
                ?? throw new ArgumentException("no active " + type.Name);
        }
        var ps = method.GetParameters();
        var values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            var pt = ps[i].ParameterType;
            // Enums parse by member name, and the rest convert with invariant culture, so "3"
            // becomes 3 for an int parameter.
            values[i] = pt.IsEnum ? Enum.Parse(pt, args[i]) : Convert.ChangeType(args[i], pt, CultureInfo.InvariantCulture);
        }
        // An exception thrown inside the method arrives wrapped, and Program prints its inner
        // message.
        var result = method.Invoke(instance, values);
        Frames(10);
        // A void method returns null, which reports "ok".
        return result == null ? "ok" : result.ToString();
    }

    // Press on the object, move it to the world point (x, y) and release, with the mouse messages.
    public static void Drag(string objectName, float x, float y)
    {
        var go = GameObject.Find(objectName) ?? throw new ArgumentException("no object " + objectName);
        var cam = Camera.main;
        Vector3 from = cam.WorldToScreenPoint(go.transform.position);
        // The target keeps the object's z so both points project at the same depth.
        Vector3 to = cam.WorldToScreenPoint(new Vector3(x, y, go.transform.position.z));
        EngineHost.SendMouse(go, "OnMouseDown", from);
        Frames(1);
        // Five steps at 20%, 40% … 100% of the way, one frame each: from screen (0, 0) to (100,
        // 50) the first step is at (20, 10).
        for (int i = 1; i <= 5; i++)
        {
            EngineHost.SendMouse(go, "OnMouseDrag", Vector3.Lerp(from, to, i / 5f));
            Frames(1);
        }
        EngineHost.SendMouse(go, "OnMouseUp", to);
        Frames(30);
    }

    // Press and release a mouse button (0 left, 1 right) on the object.
    public static void Click(string objectName, int button)
    {
        var go = Find(objectName, 0);
        Vector3 at = Camera.main.WorldToScreenPoint(go.transform.position);
        EngineHost.SendMouse(go, "OnMouseDown", at, button);
        Frames(1);
        EngineHost.SendMouse(go, "OnMouseUp", at, button);
        Frames(10);
    }

    // Presses the object as a finger would: a Button's onClick, a Toggle switched (a toggle of a
    // group only on, as the group keeps one on).
    public static string Tap(string path, int index)
    {
        var go = Find(path, index);
        var control = go.GetComponent<Selectable>() ?? throw new ArgumentException("no button or toggle on " + path);
        // A Selectable that is neither a Toggle nor a Button is left untouched but still reported
        // as tapped.
        if (control is Toggle toggle) toggle.isOn = toggle.group == null ? !toggle.isOn : true;
        else (control as Button)?.onClick.Invoke();
        Frames(30);
        return "tapped " + go.name;
    }

    // The index-th active object (in the order made) with that name, or that path of names ending in it.
    static GameObject Find(string path, int index)
    {
        var names = path.Split('/');
        var found = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g =>
        {
            var t = g.transform;
            // The names are matched from the object upward through its parents, so "Panel/OK"
            // matches any OK whose parent is Panel, at any depth.
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != names[i]) return false;
            return true;
        }).ToArray();
        return index < found.Length ? found[index] : throw new ArgumentException("no object " + path + " " + index);
    }

    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
        sb.AppendLine("views: " + string.Join(" > ", ViewStack()));
        sb.AppendLine("camera: " + Camera.main.backgroundColor);
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Each line is prefixed with the text's parent name, to tell apart labels that share a
            // name.
            if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text)) sb.AppendLine("  " + text.transform.parent?.name + "/" + text.name + ": " + text.text);
        }
        // the pieces a player can drag, where they are and where they fit
        foreach (var piece in UnityEngine.Object.FindObjectsOfType<PieceController>())
            sb.AppendLine("  piece " + piece.name + " at " + Xy(piece.transform.position) + " fits at " + Xy(piece.getCorrectPos()));
        // Block pieces are listed in the same format as tangram pieces.
        foreach (var piece in UnityEngine.Object.FindObjectsOfType<BlocksPieceController>())
            sb.AppendLine("  piece " + piece.name + " at " + Xy(piece.transform.position) + " fits at " + Xy(piece.getCorrectPos()));
        foreach (var hand in UnityEngine.Object.FindObjectsOfType<GuideHand>())
            if (hand.IsAnimRunning()) sb.AppendLine("  finger at " + Xy(hand.transform.position));
        // TrimEnd drops the newline after the last line.
        return sb.ToString().TrimEnd();
    }

    static string Xy(Vector3 v)
    {
        // At most two decimals, trailing zeros dropped: (1.5, -2.004) gives "1.5 -2".
        return v.x.ToString("0.##", CultureInfo.InvariantCulture) + " " + v.y.ToString("0.##", CultureInfo.InvariantCulture);
    }

    public static string[] ViewStack()
    {
        // Every "Context" in a type name is removed, so a ShopContext reads "Shop".
        return Views.Stack().Select(c => c.GetType().Name.Replace("Context", "")).ToArray();
    }
}
