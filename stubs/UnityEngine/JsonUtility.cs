// Stand-in for UnityEngine.JsonUtility: public and [SerializeField] fields, handed on to Newtonsoft.Json. A data asset's
// file (a ScriptableObject, a prefab's fields) holds a reference to another asset as that asset's path under Resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        class UnityFields : DefaultContractResolver
        {
            public bool Assets;
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedFields.Of(objectType).Where(f => Assets || !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        /// <summary>A reference to an asset, read from its path under Resources, or "." for the prefab being read (data
        /// written in place stays as it is).</summary>
        class AssetPath : JsonConverter
        {
            public GameObject Self;
            public override bool CanConvert(Type type) { return typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
            public override object ReadJson(JsonReader reader, Type type, object existing, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String && (string)reader.Value == "." && Self != null)
                    return type == typeof(GameObject) ? (object)Self : Self.GetComponent(type);
                if (reader.TokenType == JsonToken.String) return Resources.Load((string)reader.Value, type);
                reader.Skip();
                return existing;
            }
        }

        static readonly UnityFields assetFields = new UnityFields { Assets = true };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }

        /// <summary>Stand-in only: reads a data asset's file into it (Resources), its references to assets as their paths,
        /// "." as the prefab it is part of; gives the names of the fields the file sets.</summary>
        internal static IEnumerable<string> FromAssetJson(string json, object asset, GameObject self = null)
        {
            // A prefab's Transform line holds its local position.
            if (asset is Transform transform)
            {
                transform.localPosition = JsonConvert.DeserializeObject<Dictionary<string, Vector3>>(json)["localPosition"];
                return new string[0];
            }
            var fields = Newtonsoft.Json.Linq.JObject.Parse(json);
            JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = assetFields,
                Converters = { new AssetPath { Self = self } },
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                MissingMemberHandling = MissingMemberHandling.Ignore,
            }).Populate(fields.CreateReader(), asset);
            return fields.Properties().Select(p => p.Name);
        }
    }
}
