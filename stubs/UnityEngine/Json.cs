// Stand-in for the Unity engine (UnityEngine): Unity's field serialization rules, JsonUtility (over Newtonsoft.Json) and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // Which fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.
    internal static class Serialization
    {
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType))
                        yield return f;
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // A jagged array such as int[][] passes this check, because its element type is itself
            // a one-dimensional array. Unity does not serialize arrays of arrays.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            // A nested list such as List<List<int>> passes this check as well, while Unity does
            // not serialize lists of lists.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source is null)
            {
                Object copy = (Object)Serialization.New(original.GetType());
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone;
            Engine.hold++;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<object, object> pair in map)
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                clone.name = source.name + "(Clone)";
                if (parent is not null) clone.m_Transform.SetParent(parent, false);
            }
            finally
            {
                Engine.hold--;
            }
            Engine.SyncTree(clone);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            if (go.m_IsAsset)
            {
                go.m_IsAsset = false;
                Scenes.AddRoot(go, Scenes.Target);
            }
            go.m_Active = source.m_Active;
            map[source] = go;
            foreach (Component c in source.m_Components)
            {
                Component copy;
                if (c is Transform)
                {
                    if (c is RectTransform) go.AddComponent(typeof(RectTransform));
                    copy = go.m_Transform;
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.m_GameObject = go;
                    go.m_Components.Add(copy);
                }
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children) CloneTree(child.m_GameObject, map).m_Transform.SetParent(go.m_Transform, false);
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serialization.Fields(source.GetType())) f.SetValue(target, Copy(f.GetValue(source), map));
        }

        // Object references into the cloned hierarchy are remapped; arrays, lists and [Serializable] classes are copied deeply.
        private static object Copy(object value, Dictionary<object, object> map)
        {
            if (value is null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Copy(item, map));
                return copy;
            }
            object result = Serialization.New(value.GetType());
            CopyFields(value, result, map);
            return result;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, s_Settings);
        }

        /// <summary>
        /// Unity's FromJson throws when T derives from UnityEngine.Object, such as a MonoBehaviour.
        /// This stub has no such check and hands any T to Newtonsoft.Json.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, s_Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }

        private sealed class UnityContractResolver : DefaultContractResolver
        {
            private static readonly ObjectReferenceConverter s_ObjectConverter = new ObjectReferenceConverter();

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(Serialization.Fields(objectType));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                Type type = ((FieldInfo)member).FieldType;
                Type item = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
                if (typeof(Object).IsAssignableFrom(type)) property.Converter = s_ObjectConverter;
                else if (item != null && typeof(Object).IsAssignableFrom(item)) property.ItemConverter = s_ObjectConverter;
                return property;
            }
        }

        // A UnityEngine.Object field is written as its name; read from a name it becomes a blank placeholder asset of that name.
        private sealed class ObjectReferenceConverter : JsonConverter
        {
            private static readonly Dictionary<(Type, string), Object> s_Placeholders = new Dictionary<(Type, string), Object>();

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            /// <summary>
            /// In Unity, a reference read back from JSON resolves to the existing object. Here a
            /// name string yields one shared blank instance per type and name, and GameObject,
            /// Component or abstract targets yield null.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType != JsonToken.String)
                {
                    reader.Skip();
                    return null;
                }
                string name = (string)reader.Value;
                if (objectType.IsAbstract || objectType == typeof(Object) || objectType == typeof(GameObject) || typeof(Component).IsAssignableFrom(objectType))
                    return null;
                if (!s_Placeholders.TryGetValue((objectType, name), out Object placeholder))
                {
                    placeholder = (Object)Activator.CreateInstance(objectType, true);
                    placeholder.name = name;
                    s_Placeholders[(objectType, name)] = placeholder;
                }
                return placeholder;
            }

            /// <summary>
            /// Unity writes an object reference as an instance ID. This stub writes the object's
            /// name instead, and writes null when the reference tests false.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                Object o = value as Object;
                if (o) writer.WriteValue(o.name);
                else writer.WriteNull();
            }
        }
    }
}
