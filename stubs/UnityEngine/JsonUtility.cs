// Stand-in for the Unity engine: JsonUtility, with Unity's serialization rules, handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            NullValueHandling = NullValueHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter();
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                JsonSerializer.Create(Settings).Serialize(w, obj);
            return sw.ToString();
        }

        // Unity serializes fields only: public ones and [SerializeField] ones, not static, const, readonly or
        // [NonSerialized], of a type its serializer supports; a null string, array, list or class is written empty.
        class UnityRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.ValueProvider = new EmptyForNull((FieldInfo)member, p.ValueProvider);
                return p;
            }

            static bool Supported(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                // An array or List of arrays or Lists passes this check and is written, while
                // Unity's serializer skips nested collections.
                if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
                // Fields referring to Unity objects are left out here, unlike Unity's JsonUtility,
                // which writes them as an instance ID.
                if (t == typeof(object) || t.IsAbstract || t.IsInterface || typeof(Object).IsAssignableFrom(t) || typeof(IEnumerable).IsAssignableFrom(t)) return false;
                return (t.Attributes & TypeAttributes.Serializable) != 0 || (t.IsValueType && t.Namespace == "UnityEngine");
            }
        }

        class EmptyForNull : IValueProvider
        {
            readonly FieldInfo field; readonly IValueProvider inner;
            public EmptyForNull(FieldInfo field, IValueProvider inner) { this.field = field; this.inner = inner; }
            public void SetValue(object target, object value) => inner.SetValue(target, value);
            public object GetValue(object target)
            {
                var v = inner.GetValue(target);
                var t = field.FieldType;
                if (v != null) return v;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                if (t.IsClass && !t.IsAssignableFrom(field.DeclaringType)) return Activator.CreateInstance(t, true);
                return null;
            }
        }
    }
}
