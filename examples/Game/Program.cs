// The example host: builds the scene "Game", then runs typed commands (button presses, waits, axes, shows) until input ends.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

// The log hook is added before the scene loads, so messages from loading and the first step
// already pass through the repeat folding.
Application.logMessageReceived += Host.Log;
GameScene.Register();
EngineHost.LoadScene("Game");
EngineHost.Step(1 / 30f);
// Prints a pending repeat count from the first step before any command is read.
Host.Flush();
string line;
while ((line = Console.ReadLine()) != null) Host.Run(line);

static class Host
{
    static readonly CultureInfo CI = CultureInfo.InvariantCulture;
    /// <summary>
    /// DeclaredOnly limits lookups to one class, so Member walks the base types itself; Callable
    /// lacks it, so inherited public methods count too.
    /// </summary>
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
    const BindingFlags Callable = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
    /// <summary>
    /// Game types come before engine types here, so a short name found in both resolves to the game
    /// type.
    /// </summary>
    static readonly Type[] types = new[] { typeof(Survival.Player).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes()).ToArray();
    static string last;
    static int repeats;

    // Log lines as they come; a line repeated frame after frame is counted, not reprinted.
    public static void Log(string condition, string stackTrace, LogType type)
    {
        // Plain logs print as they are; Debug.LogWarning("x") prints "Warning: x", and exceptions
        // also get their first stack frame.
        string s = type == LogType.Log ? condition : type + ": " + condition + (type == LogType.Exception ? Where(stackTrace) : "");
        // Only consecutive duplicates fold; any other output goes through Out, whose Flush prints
        // the count and clears last.
        if (s == last) { repeats++; return; }
        Out(s);
        // Set after Out, because Out's Flush clears last.
        last = s;
    }

    static string Where(string stackTrace)
    {
        string first = (stackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
        // Trims the directory from the frame's file, so " in /a/b/File.cs:12" becomes " in
        // File.cs:12".
        return first == null ? "" : " (" + Regex.Replace(first, @" in \S*[/\\]", " in ") + ")";
    }

    public static void Flush()
    {
        if (repeats > 0) Console.WriteLine("  (repeated " + repeats + " more times)");
        repeats = 0;
        // Clearing last makes the next line print even if it matches the one before.
        last = null;
    }

    static void Out(string s) { Flush(); Console.WriteLine(s); }

    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try
        {
            // Seconds become 1/30 s steps: "wait 0.5" runs 15 steps. With "axis", every word
            // between the command and the value forms the name, so "axis Mouse X 0.5" sets "Mouse
            // X" to 0.5.
            if (w[0] == "wait" && w.Length == 2) EngineHost.Step(1 / 30f, (int)Math.Round(float.Parse(w[1], CI) * 30));
            else if (w[0] == "axis" && w.Length >= 3) EngineHost.SetAxis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), float.Parse(w[w.Length - 1], CI));
            else if (w[0] == "show" && w.Length == 2) Show(w[1].Split('.'));
            else if (w[0].Contains('.')) Call(w[0].Split('.'), w.Skip(1).ToArray());
            else Out("unknown command: " + line.Trim());
        }
        catch (Exception e)
        {
            // Methods run by reflection throw their exceptions wrapped, so the inner one is
            // reported; HostError messages carry no location.
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Out("error: " + e.GetType().Name + ": " + e.Message + (e is HostError ? "" : Where(e.StackTrace)));
        }
        Flush();
    }

    class HostError : Exception { public HostError(string m) : base(m) { } }

    /// <summary>
    /// Returns null when no active component of the type exists; static members still work then.
    /// </summary>
    static object Scene(Type t) { return Object.FindObjectsOfType<Component>().FirstOrDefault(t.IsInstanceOfType); }

    // The type named by the path's first word (or a full name), the scene's object of it if any, and where the members start.
    static (Type, object, int) Resolve(string[] p, Func<Type, string, bool> has)
    {
        // k=1 matches a short name, larger k the full name of the first k words; the loop stops
        // one word short, so a member name always remains.
        for (int k = 1; k < p.Length; k++)
        {
            string name = string.Join(".", p.Take(k));
            foreach (Type t in types.Where(t => (k == 1 ? t.Name : t.FullName) == name))
                if (has(t, p[k])) return (t, Scene(t), k);
        }
        throw new HostError(types.Any(t => t.Name == p[0]) ? "no member " + p[1] + " in " + p[0] : "no type " + p[0]);
    }

    static void Call(string[] p, string[] args)
    {
        var (t, target, k) = Resolve(p, (ty, n) => ty.GetMethods(Callable).Any(m => m.Name == n));
        MethodInfo[] ms = t.GetMethods(Callable).Where(m => m.Name == p[k] && !m.IsGenericMethodDefinition).ToArray();
        // Instance overloads need a scene object, but static ones are still tried without it.
        if (target == null && !ms.Any(m => m.IsStatic)) throw new HostError("no active " + t.Name + " in the scene");
        foreach (MethodInfo m in ms.Where(m => m.IsStatic || target != null))
        {
            ParameterInfo[] ps = m.GetParameters();
            // A method (int a, int b = 2) accepts one or two words; missing trailing optionals
            // take their defaults.
            if (args.Length > ps.Length || args.Length < ps.Count(q => !q.IsOptional)) continue;
            object[] vals;
            try { vals = ps.Select((q, i) => i < args.Length ? Convert(args[i], q.ParameterType) : q.DefaultValue).ToArray(); }
            catch (Exception) { continue; }
            object r = m.Invoke(m.IsStatic ? null : target, vals);
            if (m.ReturnType != typeof(void)) Out(Fmt(r));
            return;
        }
        throw new HostError("no " + t.Name + "." + p[k] + " takes (" + string.Join(", ", args) + ")");
    }

    static object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (typeof(Object).IsAssignableFrom(t) || t.IsInterface)
        {
            // An object argument is named by its type: the first active scene component of that
            // type, or its gameObject for a GameObject parameter.
            object o = types.Where(x => x.Name == s).Select(Scene).FirstOrDefault(x => x != null);
            if (t == typeof(GameObject) && o is Component c) o = c.gameObject;
            if (o == null || !t.IsInstanceOfType(o)) throw new ArgumentException("no active " + s);
            return o;
        }
        // Invariant culture parses "1.5" the same on any system locale.
        return System.Convert.ChangeType(s, t, CI);
    }

    static MemberInfo Member(Type t, string n)
    {
        for (; t != null; t = t.BaseType)
        {
            // Each class is checked for a field, then a property, public or not, before moving to
            // its base.
            MemberInfo m = (MemberInfo)t.GetField(n, Any) ?? t.GetProperty(n, Any);
            if (m != null) return m;
        }
        return null;
    }

    static void Show(string[] p)
    {
        var (t, v, k) = Resolve(p, (ty, n) => Member(ty, n) != null);
        Type type = v == null ? t : v.GetType();
        // Numeric words index into lists, so "show Chest.items.0.count" reads the first cell's
        // count.
        for (int i = k; i < p.Length; i++)
        {
            int index;
            if (v is IList list && int.TryParse(p[i], out index)) v = list[index];
            else
            {
                MemberInfo m = Member(type, p[i]) ?? throw new HostError("no member " + p[i] + " in " + type.Name);
                bool isStatic = m is FieldInfo f0 ? f0.IsStatic : ((PropertyInfo)m).GetMethod.IsStatic;
                // On the first step a null value means no scene object; later it means the
                // previous step returned null.
                if (!isStatic && v == null) throw new HostError(i == k ? "no active " + t.Name + " in the scene" : string.Join(".", p.Take(i)) + " is null");
                v = m is FieldInfo f ? f.GetValue(isStatic ? null : v) : ((PropertyInfo)m).GetValue(isStatic ? null : v);
            }
            // Following the runtime type finds members declared only in derived classes.
            if (v != null) type = v.GetType();
        }
        if (v is IList items)
        {
            if (items.Count == 0) Out("(empty)");
            for (int i = 0; i < items.Count; i++) Out(i + ": " + Fmt(items[i]));
        }
        else Out(Fmt(v));
    }

    // Numbers invariant, engine objects by their ToString (null once destroyed), plain data classes field by field.
    static string Fmt(object v, int depth = 0)
    {
        if (v is Object o) return o == null ? "null" : o.ToString().Replace("\n", "\\n");
        if (v == null) return "null";
        // Up to four decimals, trailing zeros dropped: 2.50f prints "2.5" and 1f prints "1".
        if (v is float f) return f.ToString("0.####", CI);
        if (v is double d) return d.ToString("0.####", CI);
        if (v is string s) return s.Replace("\n", "\\n");
        if (v is IDictionary dict) return "{" + string.Join(", ", dict.Keys.Cast<object>().Select(x => Fmt(x, depth + 1) + ": " + Fmt(dict[x], depth + 1))) + "}";
        // Lists show their first 8 elements, then ", ..." when longer.
        if (v is IList l) return "[" + string.Join(", ", l.Cast<object>().Take(8).Select(x => Fmt(x, depth + 1))) + (l.Count > 8 ? ", ...]" : "]");
        Type t = v.GetType();
        // Values at depth 2 or deeper use ToString, so fields expand only two levels down.
        if (t.IsPrimitive || t.IsEnum || t.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object) || depth > 1) return System.Convert.ToString(v, CI);
        // Only public instance fields are listed; properties are not shown.
        return "{" + string.Join(", ", t.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(x => x.Name + ": " + Fmt(x.GetValue(v), depth + 1))) + "}";
    }
}
