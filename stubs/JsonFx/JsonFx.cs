// Stand-in for the JsonFx JSON library (Pathfinding.Serialization.JsonFx): hands on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Pathfinding.Serialization.JsonFx
{
    /// <summary>
    /// The key a field or property is written and read under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonNameAttribute : Attribute
    {
        public readonly string Name;

        public JsonNameAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// The member is neither written nor read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// On a class, only its members marked with JsonName are written and read; on a member it
    /// changes nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonOptInAttribute : Attribute
    {
    }

    public class JsonReader
    {
        private readonly string input;

        public JsonReader(string input)
        {
            this.input = input;
        }

        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
        }

        public object Deserialize(Type type)
        {
            return JsonConvert.DeserializeObject(input, type, JsonFxSettings.Settings);
        }
    }

    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, JsonFxSettings.Settings);
        }
    }

    /// <summary>
    /// JsonFx's rules: public fields and public properties with a getter and any setter, under
    /// their JsonName, without JsonIgnore; nested objects are made anew on reading; non-ASCII
    /// characters are written as \uXXXX escapes and floats in their shortest plain form.
    /// </summary>
    internal static class JsonFxSettings
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new JsonFxContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,
            Converters = { new PlainFloatConverter() }
        };

        private class JsonFxContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                bool optIn = Attribute.IsDefined(objectType, typeof(JsonOptInAttribute));
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (PropertyInfo property in objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (property.GetGetMethod() != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                    {
                        members.Add(property);
                    }
                }
                members.AddRange(objectType.GetFields(BindingFlags.Public | BindingFlags.Instance));
                return members.FindAll(m => !Attribute.IsDefined(m, typeof(JsonIgnoreAttribute))
                    && (!optIn || Attribute.IsDefined(m, typeof(JsonNameAttribute))));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                JsonNameAttribute name = (JsonNameAttribute)Attribute.GetCustomAttribute(member, typeof(JsonNameAttribute));
                if (name != null)
                {
                    property.PropertyName = name.Name;
                }
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        private class PlainFloatConverter : JsonConverter
        {
            public override bool CanRead
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(float);
            }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteRawValue(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
