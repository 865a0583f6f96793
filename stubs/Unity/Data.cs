// Stand-in for the Unity engine (UnityEngine): serialization rules, JsonUtility, PlayerPrefs, Resources.
#pragma warning disable SYSLIB0050 // reads [Serializable]/[NonSerialized], as Unity's rules need
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    // Unity's field rules: public or [SerializeField], not [NonSerialized]/static/readonly, of a serializable type.
    internal static class Ser
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null; t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Ok(f.FieldType)));
            return cache[type] = list.ToArray();
        }

        static bool IsObj(Type t) => typeof(Object).IsAssignableFrom(t);
        static Type Elem(Type t) => t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        static bool Plain(Type t) => t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0
            && t.Assembly != typeof(object).Assembly && !IsObj(t) && !typeof(Delegate).IsAssignableFrom(t);
        static bool Ok(Type t) => t.IsValueType || t == typeof(string) || IsObj(t) || Plain(t) || Elem(t) is Type e && Elem(e) == null && Ok(e);
        internal static bool Json(Type t) => !IsObj(t) && !(Elem(t) is Type e && IsObj(e));

        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // The empty value Unity's loading leaves for a null field of this type (null for Object references and values).
        internal static object Empty(Type t) => t == typeof(string) ? "" : Elem(t) is Type e ? (t.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(t)) : Plain(t) ? New(t) : null;

        internal static void Fill(object o, int depth)
        {
            if (depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                var v = f.GetValue(o);
                if (v == null && (v = Empty(f.FieldType)) != null) f.SetValue(o, v);
                if (v != null && Plain(v.GetType())) Fill(v, depth + 1);
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map) ?? Empty(f.FieldType));
        }

        // Deep copy of a serialized value; Objects inside the cloned tree are remapped, others kept.
        static object Copy(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                    return n;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Copy(x, map));
                    return nl;
            }
            if (v.GetType().IsValueType) return v;
            var c = New(v.GetType());
            CopyFields(v, c, map);
            return c;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Modify } } };

        static void Modify(JsonTypeInfo ti)
        {
            if (ti.Kind != JsonTypeInfoKind.Object) return;
            ti.Properties.Clear();
            foreach (var f in Ser.Fields(ti.Type))
            {
                // Object-typed fields, and arrays or lists of them, are left out of the JSON here;
                // Unity's JsonUtility writes such a reference as an instance ID.
                if (!Ser.Json(f.FieldType)) continue;
                var p = ti.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = o => f.GetValue(o) ?? Ser.Empty(f.FieldType);
                p.Set = f.SetValue;
                ti.Properties.Add(p);
            }
            if (ti.CreateObject == null && !ti.Type.IsValueType && !ti.Type.IsAbstract) ti.CreateObject = () => Ser.New(ti.Type);
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), opts);

        public static T FromJson<T>(string json)
        {
            // For a ScriptableObject type this stub builds a new instance and fills it, whereas
            // Unity's FromJson throws for types derived from UnityEngine.Object and needs
            // FromJsonOverwrite for them.
            if (!typeof(ScriptableObject).IsAssignableFrom(typeof(T))) return JsonSerializer.Deserialize<T>(json, opts);
            object so = ScriptableObject.CreateInstance(typeof(T));
            FromJsonOverwrite(json, so);
            return (T)so;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var fields = Ser.Fields(objectToOverwrite.GetType());
            using var doc = JsonDocument.Parse(json);
            foreach (var m in doc.RootElement.EnumerateObject())
                if (fields.LastOrDefault(f => f.Name == m.Name && Ser.Json(f.FieldType)) is FieldInfo f)
                    f.SetValue(objectToOverwrite, m.Value.Deserialize(f.FieldType, opts));
        }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> data;
        static string file;

        static Dictionary<string, string> D
        {
            get
            {
                if (data != null) return data;
                var env = Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE");
                file = string.IsNullOrEmpty(env) ? "player.prefs.json" : env;
                // Prefs live in a JSON file, player.prefs.json in the working directory or the
                // PLAYER_PREFS_FILE path, read once on first use, rather than in the platform's
                // preference store that Unity uses.
                return data = (File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : null) ?? new Dictionary<string, string>();
            }
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => D.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => D[key] = value ?? "";
        /// <summary>
        /// Only Save writes the file; Unity also writes prefs to disk on its own when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            var d = D;
            File.WriteAllText(file, JsonSerializer.Serialize(d));
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Dir => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>A registered asset, else for a ScriptableObject type the file Resources/path.json (one instance per path); else null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (Host.assets.TryGetValue(path, out var a) && a is T t) return t;
            // An unregistered asset of a type other than ScriptableObject, such as an AudioClip,
            // comes back null here, whereas Unity loads any asset type from a Resources folder.
            if (!typeof(ScriptableObject).IsAssignableFrom(typeof(T))) return null;
            if (cache.TryGetValue(path, out var c)) return c as T;
            var file = Path.Combine(Dir, path + ".json");
            if (!File.Exists(file)) return null;
            var so = ScriptableObject.CreateInstance(typeof(T));
            so.name = Path.GetFileNameWithoutExtension(file);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
            cache[path] = so;
            return (T)(Object)so;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = path.Trim('/');
            var found = new SortedDictionary<string, T>(StringComparer.Ordinal);
            foreach (var kv in Host.assets)
                if ((folder == "" || kv.Key.StartsWith(folder + "/")) && kv.Value is T t) found[kv.Key] = t;
            var dir = Path.Combine(Dir, folder);
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories))
                {
                    var p = Path.GetRelativePath(Dir, f).Replace('\\', '/');
                    p = p.Substring(0, p.Length - 5);
                    if (!found.ContainsKey(p) && Load<T>(p) is T t) found[p] = t;
                }
            return found.Values.ToArray();
        }
    }
}
