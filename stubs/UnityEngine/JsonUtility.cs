// Stands in for Unity's JsonUtility, with Unity's field rules handed to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Serial(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }

    // Unity's serialization rules: public or [SerializeField] instance fields of serializable types; no properties,
    // dictionaries, interfaces or delegates. Engine objects are written as their name and read back by Resources path.
    sealed class Serial : DefaultContractResolver
    {
        internal static bool IsType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Unity skips nested containers, but this recursion accepts jagged arrays and Lists of
            // Lists or arrays; only arrays of rank above 1 are refused.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.Namespace?.StartsWith("System") == true) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Assembly == typeof(Object).Assembly;
        }

        internal static bool IsField(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
            && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsType(f.FieldType);

        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;

        protected override List<MemberInfo> GetSerializableMembers(Type type)
        {
            var l = new List<MemberInfo>();
            for (var t = type; t != null && t != typeof(object) && !(t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsField(f) && !l.Exists(m => m.Name == f.Name)) l.Add(f);
            return l;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var p = base.CreateProperty(member, memberSerialization);
            p.Readable = p.Writable = true;
            var t = ((FieldInfo)member).FieldType;
            if (typeof(Object).IsAssignableFrom(t)) p.Converter = Ref.It;
            else if (Element(t) is Type e && typeof(Object).IsAssignableFrom(e)) p.ItemConverter = Ref.It;
            return p;
        }

        sealed class Ref : JsonConverter
        {
            internal static readonly Ref It = new Ref();
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            /// <summary>
            /// Unity writes an object reference as an instance ID; here it becomes the object's
            /// name, so reading it back finds only what Resources.Load finds under that string.
            /// </summary>
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => w.WriteValue(v is Object o && o ? o.name : null);
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
            {
                var tok = JToken.Load(r);
                return tok.Type == JTokenType.String ? Resources.Load((string)tok, t) : null;
            }
        }
    }
}
