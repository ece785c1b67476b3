// Replacement for LitJson (not served by any registry): hands on to Newtonsoft.Json; called members only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        // Parses JSON text into a tree of JsonData; a JSON null (or no value) gives null, as LitJson does.
        public static JsonData ToObject(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                if (!reader.Read())
                {
                    return null;
                }
                return JsonData.Wrap(JToken.ReadFrom(reader));
            }
        }
    }

    public class JsonData
    {
        private readonly JToken token;

        private JsonData(JToken token)
        {
            this.token = token;
        }

        internal static JsonData Wrap(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            return new JsonData(token);
        }

        // Number of elements of an array or of properties of an object.
        public int Count
        {
            get
            {
                if (token is JArray array)
                {
                    return array.Count;
                }
                if (token is JObject obj)
                {
                    return obj.Count;
                }
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        // Element of an array, or value of an object's property in their order.
        public JsonData this[int index]
        {
            get
            {
                if (token is JArray array)
                {
                    return Wrap(array[index]);
                }
                if (token is JObject obj)
                {
                    return Wrap(Property(obj, index).Value);
                }
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        // Value of an object's property; a missing key throws as LitJson's dictionary does.
        public JsonData this[string propName]
        {
            get
            {
                if (!(token is JObject obj))
                {
                    throw new InvalidOperationException("Instance of JsonData is not a dictionary");
                }
                JToken value;
                if (!obj.TryGetValue(propName, out value))
                {
                    throw new KeyNotFoundException("The given key '" + propName + "' was not present in the dictionary.");
                }
                return Wrap(value);
            }
        }

        // Name of an object's property by its position.
        public string GetKeyByIndex(int index)
        {
            if (!(token is JObject obj))
            {
                throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            }
            return Property(obj, index).Name;
        }

        // The value as a float: a number, or a string holding one.
        public float ToFloat()
        {
            if (!(token is JValue value))
            {
                throw new InvalidCastException("Instance of JsonData doesn't hold a number");
            }
            return Convert.ToSingle(value.Value, CultureInfo.InvariantCulture);
        }

        // As LitJson: a string gives its raw text, a number or bool its own ToString.
        public override string ToString()
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return "JsonData object";
                case JTokenType.Array:
                    return "JsonData array";
                case JTokenType.String:
                    return (string)token;
                default:
                    return Convert.ToString(((JValue)token).Value, CultureInfo.CurrentCulture);
            }
        }

        private static JProperty Property(JObject obj, int index)
        {
            int i = 0;
            foreach (JProperty property in obj.Properties())
            {
                if (i == index)
                {
                    return property;
                }
                i++;
            }
            throw new ArgumentOutOfRangeException("index");
        }
    }
}
