// Stand-in for Unity's small services and components (not the real engine): Random, Debug, Application, PlayerPrefs, JsonUtility, Input, attributes, audio, animation, lights, materials.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's small engine services in plain .NET. It provides a reseedable random source
    /// and logging that reaches listeners only through Application.logMessageReceived. PlayerPrefs
    /// keeps its values in a JSON file, and JsonUtility serializes fields by reflection. The
    /// components only record what they are asked to do, so a caller can inspect their state
    /// afterwards.
    /// </summary>
    public static class Random
    {
        static System.Random rng = new System.Random();
        static int currentSeed;
        public static void InitState(int seed) { currentSeed = seed; rng = new System.Random(seed); }
        public static int seed { get { return currentSeed; } set { InitState(value); } }
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
        /// <summary>
        /// Never returns max, because NextDouble stays below 1. Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Send(message, LogType.Log);
        public static void LogWarning(object message) => Send(message, LogType.Warning);
        public static void LogError(object message) => Send(message, LogType.Error);
        public static void LogException(Exception exception) =>
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        static void Send(object message, LogType type) =>
            Application.RaiseLog(message == null ? "Null" : message.ToString(), new System.Diagnostics.StackTrace(2, false).ToString(), type);
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        /// <summary>
        /// Every UI culture other than Russian reports English here, while Unity tells many more
        /// languages apart.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;

        static string dataPath;
        // The setter is stand-in only (lets a host or test keep its saves apart).
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                    dataPath = Path.Combine(string.IsNullOrEmpty(root) ? Path.GetTempPath() : root, "SurvivalGame");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }
    }

    // Kept in prefs.json under Application.persistentDataPath, written on each Set.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> data;
        static string loadedFrom;

        static Dictionary<string, JsonElement> Data
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "prefs.json");
                if (data == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    data = null;
                    if (File.Exists(file))
                        try { data = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)); } catch (JsonException) { }
                    data ??= new Dictionary<string, JsonElement>();
                }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static void SetInt(string key, int value) { Data[key] = JsonSerializer.SerializeToElement(value); Save(); }
        public static void SetString(string key, string value) { Data[key] = JsonSerializer.SerializeToElement(value); Save(); }
        public static void Save()
        {
            var d = Data;
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(d, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    // The engine's rules: public fields and [SerializeField] private ones, not properties nor [NonSerialized];
    // primitives, strings, enums (as numbers), [Serializable] structs and classes, arrays and List<T>.
    // References to engine objects are skipped; a null class field is skipped.
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var node = Write(obj, obj.GetType(), 0) as JsonObject ?? new JsonObject();
            return node.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            using var doc = JsonDocument.Parse(json);
            return (T)Read(doc.RootElement, typeof(T), null);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly) break;
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && CanSerialize(f.FieldType))
                        yield return f;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return true;
            if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t))
            {
                Type e = ElementType(t);
                return !e.IsArray && !IsList(e) && CanSerialize(e);
            }
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static JsonNode Write(object value, Type type, int depth)
        {
            if (type == typeof(string)) return JsonValue.Create((string)value ?? "");
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
            if (type.IsPrimitive)
            {
                switch (value)
                {
                    case bool b: return JsonValue.Create(b);
                    case float f: return JsonValue.Create(f);
                    case double d: return JsonValue.Create(d);
                    case ulong u: return JsonValue.Create(u);
                    default: return JsonValue.Create(Convert.ToInt64(value));
                }
            }
            if (type.IsArray || IsList(type))
            {
                var arr = new JsonArray();
                Type e = ElementType(type);
                if (value != null) foreach (object item in (IEnumerable)value) arr.Add(item == null ? null : Write(item, e, depth + 1));
                return arr;
            }
            if (value == null || depth > 10) return null;
            var obj = new JsonObject();
            foreach (FieldInfo f in Fields(type))
            {
                JsonNode n = Write(f.GetValue(value), f.FieldType, depth + 1);
                if (n != null) obj[f.Name] = n;
            }
            return obj;
        }

        static object Read(JsonElement el, Type type, object existing)
        {
            if (el.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
            if (type == typeof(bool)) return el.ValueKind == JsonValueKind.True;
            if (type.IsEnum)
                return el.ValueKind == JsonValueKind.String ? Enum.Parse(type, el.GetString()) : Enum.ToObject(type, Integer(el));
            if (type == typeof(float)) return el.GetSingle();
            if (type == typeof(double)) return el.GetDouble();
            if (type.IsPrimitive) return Convert.ChangeType(Integer(el), type, CultureInfo.InvariantCulture);
            if (type.IsArray || IsList(type))
            {
                Type e = ElementType(type);
                var items = new List<object>();
                if (el.ValueKind == JsonValueKind.Array) foreach (JsonElement item in el.EnumerateArray()) items.Add(Read(item, e, null));
                if (type.IsArray)
                {
                    Array a = Array.CreateInstance(e, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (el.ValueKind != JsonValueKind.Object) return existing;
            object obj = existing ?? New(type);
            foreach (FieldInfo f in Fields(type))
                if (el.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, Read(v, f.FieldType, f.GetValue(obj)));
            return obj;
        }

        static long Integer(JsonElement el) => el.TryGetInt64(out long l) ? l : (long)Math.Round(el.GetDouble());

        static object New(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
        }
    }

    public static class Input
    {
        public static float GetAxis(string axisName) => EngineHost.GetAxis(axisName);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public List<string> triggers = new List<string>(); // stand-in: triggers set and not yet reset
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// An unknown name silently gives false here, and GetFloat likewise gives 0. Unity's
        /// Animator also logs a warning that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class Animation : Behaviour
    {
        public string lastClip; // stand-in: the clip last cross-faded to
        public void CrossFade(string animation) => lastClip = animation;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public int playCount; // stand-in: sounds started so far (Play and PlayOneShot)
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; playCount++; }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => playCount++;
        public override string ToString() => "AudioSource(" + (clip != null ? clip.name : "no clip") + (isPlaying ? ", playing)" : ")");
    }

    public class Light : Behaviour
    {
        public float intensity = 1, shadowStrength = 1;
    }

    public class LensFlare : Behaviour
    {
        public float brightness = 1;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public Material(string name) { this.name = name; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public static class RenderSettings
    {
        public static float fogEndDistance = 300;
        public static Color fogColor = Color.gray;
    }

    public class ParticleSystem : Component { }

    public class SkinnedMeshRenderer : Component
    {
        public Material material;
    }

    public class Sprite : Object
    {
        public static Sprite Create(string name) => new Sprite { name = name }; // stand-in: a named blank sprite
        public override string ToString() => name;
    }
}

namespace UnityEngine.Assertions
{
    internal static class Marker { }
}
