// Part of the plain stand-in of the Unity engine: Resources, reading assets from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine;

/// <summary>
/// Load(path) reads under AppContext.BaseDirectory/Resources and returns the same instance for the same path:
/// a ScriptableObject from path.json (public and [SerializeField] fields, as Unity's serializer; asset references
/// as name strings become blank named assets), then OnAfterDeserialize; a TextAsset from path.* (any extension);
/// any other asset type is a blank instance named after the path. A missing file gives null.
/// The untyped Load(path) reads path.json as the ScriptableObject type named like the file.
/// </summary>
public static class Resources
{
    internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
    public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    public static Object Load(string path) => Load(path, typeof(Object));
    public static Object Load(string path, Type type)
    {
        var full = Path.Combine(Root, path);
        var dir = Path.GetDirectoryName(full);
        var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault() : null;
        var json = full + ".json";
        Object result = null;
        if (type == typeof(Object)) type = SoType(json);
        var key = type.FullName + "|" + path;
        if (cache.TryGetValue(key, out var hit) && hit != null) return hit;
        if (typeof(ScriptableObject).IsAssignableFrom(type))
        {
            if (File.Exists(json)) { result = ScriptableObject.CreateInstance(type); Populate(result, File.ReadAllText(json)); }
        }
        else if (type == typeof(TextAsset)) { if (file != null) result = new TextAsset(File.ReadAllBytes(file)); }
        else result = Blank(type, Path.GetFileName(path));
        if (result != null) result.name = Path.GetFileName(path);
        return cache[key] = result;
    }

    static Type SoType(string json)
    {
        var name = Path.GetFileNameWithoutExtension(json);
        return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
            .FirstOrDefault(t => t.Name == name && typeof(ScriptableObject).IsAssignableFrom(t));
    }

    /// <summary>A blank asset of the type, one per type and name.</summary>
    internal static Object Blank(Type type, string name)
    {
        var key = "blank|" + type.FullName + "|" + name;
        if (cache.TryGetValue(key, out var o)) return o;
        o = (Object)Activator.CreateInstance(type, true);
        o.name = name;
        return cache[key] = o;
    }

    static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        ContractResolver = new FieldResolver(),
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        Converters = { new AssetConverter() },
        MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
    });

    internal static void Populate(object target, string json)
    {
        using (var r = new JsonTextReader(new StringReader(json))) serializer.Populate(r, target);
        (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
    }

    /// <summary>Fields only: public or [SerializeField], not [NonSerialized], as Unity serializes them.</summary>
    class FieldResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type type)
        {
            var list = new List<MemberInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Engine.IsSerialized(f) && !list.Any(m => m.Name == f.Name)) list.Add(f);
            return list;
        }
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
        {
            var p = base.CreateProperty(member, ms); p.Readable = p.Writable = true; return p;
        }
    }

    /// <summary>An asset reference: a name string gives a blank asset of that name, anything else null.</summary>
    class AssetConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
        public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();
        public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
        {
            var token = JToken.Load(r);
            return token.Type == JTokenType.String ? Blank(t, (string)token) : null;
        }
    }
}
