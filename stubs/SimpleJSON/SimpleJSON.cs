// Stand-in for the SimpleJSON library: JSON.Parse and the JSONNode view of the result, handed on to Newtonsoft.Json (a JToken underneath).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            JsonTextReader reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None };
            return JSONNode.Wrap(JToken.ReadFrom(reader));
        }
    }

    /// <summary>
    /// A value keeps its JSON text as a string (Value), which the As* accessors parse; objects and
    /// arrays have an empty Value. As in SimpleJSON of that time, an empty string is left out of an
    /// object, and a missing key gives a node whose Value is empty.
    /// </summary>
    public class JSONNode
    {
        internal readonly JToken Token;

        internal JSONNode(JToken token)
        {
            Token = token;
        }

        internal static JSONNode Wrap(JToken token)
        {
            if (token is JObject)
            {
                return new JSONClass((JObject)token);
            }
            if (token is JArray)
            {
                return new JSONArray((JArray)token);
            }
            return new JSONNode(token);
        }

        internal static bool IsEmptyString(JToken token)
        {
            return token.Type == JTokenType.String && (string)token == string.Empty;
        }

        public string Value
        {
            get
            {
                JValue value = Token as JValue;
                if (value == null)
                {
                    return string.Empty;
                }
                return value.Type == JTokenType.String ? (string)value.Value : value.ToString(Formatting.None);
            }
        }

        /// <summary>
        /// A missing key gives a node with no token that never compares equal to null, unlike
        /// SimpleJSON, where the lazily created node for a missing key equals null; and a key on an
        /// array or a plain value gives that empty node here, where SimpleJSON gives null.
        /// </summary>
        public JSONNode this[string aKey]
        {
            get
            {
                JObject obj = Token as JObject;
                JToken found;
                if (obj != null && obj.TryGetValue(aKey, out found) && !IsEmptyString(found))
                {
                    return Wrap(found);
                }
                return new JSONNode(null);
            }
        }

        public JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
        }

        public float AsFloat
        {
            get
            {
                float v;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
        }

        public double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool v;
                return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
            }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public override string ToString()
        {
            return Token == null ? string.Empty : Token.ToString(Formatting.None);
        }
    }

    public class JSONClass : JSONNode
    {
        internal JSONClass(JObject obj) : base(obj)
        {
        }

        public Dictionary<string, JSONNode> Dictionary
        {
            get
            {
                Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
                foreach (JProperty property in ((JObject)Token).Properties())
                {
                    if (!IsEmptyString(property.Value))
                    {
                        dict[property.Name] = Wrap(property.Value);
                    }
                }
                return dict;
            }
        }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JArray array) : base(array)
        {
        }
    }
}
