// Replacement for SimpleJSON (not served by any registry): hands on to Newtonsoft.Json; called members only.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        // Parses JSON text into a JSONNode.
        public static JSONNode Parse(string aJSON)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(aJSON)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                return new JSONNode(JToken.ReadFrom(reader));
            }
        }
    }

    public class JSONNode
    {
        private readonly JToken token;

        internal JSONNode(JToken token)
        {
            this.token = token;
        }

        // Value of an object's property; null when the node is no object or has no such key.
        public JSONNode this[string aKey]
        {
            get
            {
                JToken value;
                if (token is JObject obj && obj.TryGetValue(aKey, out value))
                {
                    return new JSONNode(value);
                }
                return null;
            }
        }

        // A string's raw text, a number's, bool's or null's JSON text; empty for objects and arrays.
        public string Value
        {
            get
            {
                if (token.Type == JTokenType.String)
                {
                    return (string)token;
                }
                if (token is JValue)
                {
                    return token.ToString(Formatting.None);
                }
                return string.Empty;
            }
        }
    }
}
