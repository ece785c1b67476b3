// Replacement for JsonFx.Json (not served by any registry): hands on to Newtonsoft.Json; called members only.
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        // Reads JSON text into T, filling public fields and properties; empty text gives default(T).
        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, Settings.Value);
        }
    }

    public static class JsonWriter
    {
        // Writes the public fields and properties of value as compact JSON.
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, Settings.Value);
        }
    }

    internal static class Settings
    {
        // Strings stay strings unless the target member is a date, as in JsonFx.
        internal static readonly JsonSerializerSettings Value = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None
        };
    }
}
