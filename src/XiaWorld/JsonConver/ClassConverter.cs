using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace XiaWorld.JsonConver
{
    /// <summary>
    /// Saves polymorphic objects: the JSON object gets "$class" = the concrete class's full name
    /// first, then the class's own JSON members (as its contract gives them: [JsonObject(OptIn)] +
    /// [JsonProperty], callbacks run); reading creates that class (parameterless constructor,
    /// public or not) and fills it.
    /// Which types: every type that is, or derives from, a class named Thing, Command, JobBase,
    /// ModifierBase or ReplayData.
    /// A reference that loops back to an object being written is left out.
    /// Every type in this namespace is made into a converter by GameWatch (Activator): keep here
    /// only converters, with no lambdas, iterators or nested types.
    /// </summary>
    public class ClassConverter : JsonConverter
    {
        static readonly HashSet<string> BaseNames = new HashSet<string> { "Thing", "Command", "JobBase", "ModifierBase", "ReplayData" };

        readonly Dictionary<Type, bool> m_mapCan = new Dictionary<Type, bool>();
        readonly HashSet<object> m_setWriting = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public override bool CanConvert(Type objectType)
        {
            if (!m_mapCan.TryGetValue(objectType, out bool can))
            {
                for (Type t = objectType; t != null && !can; t = t.BaseType)
                    can = BaseNames.Contains(t.Name);
                can = can && objectType.IsClass;
                m_mapCan[objectType] = can;
            }
            return can;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(value.GetType());
            m_setWriting.Add(value);
            try
            {
                foreach (var cb in contract.OnSerializingCallbacks)
                    cb(value, serializer.Context);
                writer.WriteStartObject();
                writer.WritePropertyName("$class");
                writer.WriteValue(value.GetType().FullName);
                foreach (JsonProperty p in contract.Properties)
                {
                    if (p.Ignored || !p.Readable || (p.ShouldSerialize != null && !p.ShouldSerialize(value)))
                        continue;
                    object v = p.ValueProvider.GetValue(value);
                    if (v == null)
                    {
                        if ((p.NullValueHandling ?? serializer.NullValueHandling) == NullValueHandling.Ignore)
                            continue;
                    }
                    else if (((p.DefaultValueHandling ?? serializer.DefaultValueHandling) & DefaultValueHandling.Ignore) != 0
                        && Equals(v, p.DefaultValue ?? (p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null)))
                    {
                        continue;
                    }
                    if (v != null && m_setWriting.Contains(v))
                        continue;
                    writer.WritePropertyName(p.PropertyName);
                    if (p.Converter != null && v != null)
                        p.Converter.WriteJson(writer, v, serializer);
                    else
                        serializer.Serialize(writer, v, p.PropertyType);
                }
                writer.WriteEndObject();
                foreach (var cb in contract.OnSerializedCallbacks)
                    cb(value, serializer.Context);
            }
            finally
            {
                m_setWriting.Remove(value);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            JObject jo = JObject.Load(reader);
            Type type = objectType;
            string name = (string)jo["$class"];
            if (name != null)
            {
                jo.Remove("$class");
                type = typeof(ClassConverter).Assembly.GetType(name) ?? objectType;
            }
            object obj = existingValue != null && existingValue.GetType() == type ? existingValue : Activator.CreateInstance(type, true);
            using (JsonReader r = jo.CreateReader())
            {
                serializer.Populate(r, obj);
            }
            return obj;
        }
    }
}
