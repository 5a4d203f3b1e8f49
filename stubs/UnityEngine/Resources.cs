// Stand-in for Resources and JsonUtility. Resources reads *.json files under Assets/Resources in the
// output folder: a ScriptableObject file fills the asset's fields by name (the asset is named after
// its file; enums by name; a Sprite by a name, as a blank placeholder; a component-typed field from
// an object {"component": "Type", field: value...}, made into a prefab, or from a string naming a
// component added beside it). A TextAsset is the file's text. JsonUtility covers public and
// [SerializeField] fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(Root, path + ".json");
            return File.Exists(file) ? (T)LoadFile(file, typeof(T)) : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f, typeof(T))).OfType<T>().ToArray();
        }

        private static Object LoadFile(string file, Type type)
        {
            if (cache.TryGetValue(file, out var asset) && type.IsInstanceOfType(asset)) return asset;
            var text = File.ReadAllText(file);
            if (type == typeof(TextAsset))
                asset = new TextAsset { text = text };
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                using var doc = JsonDocument.Parse(text);
                Fill(asset, doc.RootElement, null);
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return cache[file] = asset;
        }

        private static void Fill(object target, JsonElement json, GameObject owner)
        {
            foreach (var prop in json.EnumerateObject())
            {
                var field = Host.SerializedFields(target.GetType()).FirstOrDefault(f => f.Name == prop.Name);
                if (field != null) field.SetValue(target, Convert(prop.Value, field.FieldType, owner));
            }
        }

        private static object Convert(JsonElement json, Type type, GameObject owner)
        {
            if (json.ValueKind == JsonValueKind.Null) return null;
            if (type.IsEnum) return Enum.Parse(type, json.GetString());
            if (type == typeof(Sprite)) return new Sprite { name = json.GetString() };
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (json.ValueKind == JsonValueKind.String)
                    return owner.GetComponent(type) ?? owner.AddComponent(Host.FindType(json.GetString()));
                var componentType = Host.FindType(json.GetProperty("component").GetString());
                var prefab = new GameObject(componentType.Name, true) { keep = true };
                var component = prefab.AddComponent(componentType);
                Fill(component, json, prefab);
                return component;
            }
            return json.Deserialize(type);
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        if (info.Kind != JsonTypeInfoKind.Object) return;
                        var fields = Host.SerializedFields(info.Type).Select(f => f.Name).ToHashSet();
                        foreach (var p in info.Properties.ToArray())
                            if (!(p.AttributeProvider is FieldInfo f) || !fields.Contains(f.Name)) info.Properties.Remove(p);
                    }
                }
            }
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
            => JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });

        /// <summary>As Unity's, text that is no JSON of the type throws an ArgumentException.</summary>
        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }
}
