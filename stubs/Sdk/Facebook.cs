// Stand-in for the Facebook SDK for Unity's namespaces Facebook (HttpMethod) and Facebook.MiniJSON
// (Json.Deserialize, which parses for real with System.Text.Json).
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook
{
    public enum HttpMethod
    {
        /// <summary>
        /// Only POST exists in this stub; the SDK's HttpMethod also has GET and DELETE.
        /// </summary>
        POST,
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Objects as Dictionary<string, object>, arrays as List<object>, numbers as long or double;
        // null for null or malformed text.
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                    return From(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        obj[property.Name] = From(property.Value);
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                        list.Add(From(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long integer;
                    if (element.TryGetInt64(out integer))
                        return integer;
                    return element.GetDouble();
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
