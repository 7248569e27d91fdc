// Stand-in for the MiniJSON script: JSON text to Dictionary<string, object>, List<object>, string, long or
// double, bool and null, parsed by System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            // Null text throws here (JsonDocument.Parse rejects it), where MiniJSON's Deserialize
            // returns null; malformed text throws JsonException.
            using (var document = JsonDocument.Parse(json))
                return ToObject(document.RootElement);
        }

        static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
            case JsonValueKind.Object:
                var dictionary = new Dictionary<string, object>();
                foreach (var property in element.EnumerateObject())
                    dictionary[property.Name] = ToObject(property.Value);
                return dictionary;
            case JsonValueKind.Array:
                var list = new List<object>();
                foreach (var item in element.EnumerateArray())
                    list.Add(ToObject(item));
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                long number;
                return element.TryGetInt64(out number) ? (object)number : element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
            }
        }
    }
}
