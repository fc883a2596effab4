/*
 * A Json.NET converter that writes Vector2, Vector3 and Color, and their nullable forms, as flat
 * number arrays and reads them back by position.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace XiaWorld.JsonConver
{
    /// <summary>
    /// Vector2 as [x, y], Vector3 as [x, y, z], Color as [r, g, b, a] (their computed properties,
    /// such as normalized, would loop).
    /// </summary>
    public class UnityVectorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Nullable.GetUnderlyingType returns null for a non-nullable type, so the ?? falls
            // back to the type itself; Vector3? is thus handled like Vector3.
            Type t = Nullable.GetUnderlyingType(objectType) ?? objectType;
            return t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            // A value of none of the three types still writes the start and end of the array,
            // giving an empty array [].
            if (value is Vector2 v2)
            {
                writer.WriteValue(v2.x);
                writer.WriteValue(v2.y);
            }
            else if (value is Vector3 v3)
            {
                writer.WriteValue(v3.x);
                writer.WriteValue(v3.y);
                writer.WriteValue(v3.z);
            }
            else if (value is Color c)
            {
                writer.WriteValue(c.r);
                writer.WriteValue(c.g);
                writer.WriteValue(c.b);
                writer.WriteValue(c.a);
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null is returned as null, for a nullable target.
            if (reader.TokenType == JsonToken.Null)
                return null;
            // JArray.Load consumes the whole array token, so the reader ends past it as Json.NET
            // expects.
            JArray a = JArray.Load(reader);
            Type t = Nullable.GetUnderlyingType(objectType) ?? objectType;
            if (t == typeof(Vector2))
                return new Vector2((float)a[0], (float)a[1]);
            if (t == typeof(Vector3))
                return new Vector3((float)a[0], (float)a[1], (float)a[2]);
            // Any type other than the two vectors is read as a Color, so the array must have four
            // entries; a shorter one makes the JArray indexer throw.
            return new Color((float)a[0], (float)a[1], (float)a[2], (float)a[3]);
        }
    }
}
