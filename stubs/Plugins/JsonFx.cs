// Stands in for JsonFx.Json (JsonFx 1.x): JsonReader.Deserialize<T> only. The parsing is done by System.Text.Json; the
// values come back in JsonFx's shapes, which the game casts against: objects as Dictionary<string, object>, arrays as
// object[] (a non-empty array of objects as Dictionary<string, object>[]), numbers as int (long or double where they
// don't fit), booleans as bool, strings as string, null as null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        /// <summary>
        /// T is Dictionary<string, object>, Dictionary<string, string> or Dictionary<string, string>[]; empty input
        /// gives default(T), malformed input throws.
        /// </summary>
        public static T Deserialize<T>(string value)
        {
            if (String.IsNullOrWhiteSpace(value))
            {
                return default(T);
            }

            object result;
            using (JsonDocument document = JsonDocument.Parse(value))
            {
                result = Read(document.RootElement);
            }

            if (typeof(T) == typeof(Dictionary<string, string>))
            {
                return (T)(object)ToStrings((Dictionary<string, object>)result);
            }
            if (typeof(T) == typeof(Dictionary<string, string>[]))
            {
                return (T)(object)Array.ConvertAll((object[])result, item => ToStrings((Dictionary<string, object>)item));
            }
            return (T)result;
        }

        private static object Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        dic[property.Name] = Read(property.Value);
                    }
                    return dic;
                case JsonValueKind.Array:
                    List<object> items = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        items.Add(Read(item));
                    }
                    if (items.Count > 0 && items.TrueForAll(item => item is Dictionary<string, object>))
                    {
                        return items.ConvertAll(item => (Dictionary<string, object>)item).ToArray();
                    }
                    return items.ToArray();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    int intValue;
                    long longValue;
                    if (element.TryGetInt32(out intValue))
                    {
                        return intValue;
                    }
                    if (element.TryGetInt64(out longValue))
                    {
                        return longValue;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static Dictionary<string, string> ToStrings(Dictionary<string, object> dic)
        {
            if (dic == null)
            {
                return null;
            }

            Dictionary<string, string> strings = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> pair in dic)
            {
                strings[pair.Key] = pair.Value == null ? null : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            }
            return strings;
        }
    }
}
