// Stand-in for MiniJSON: hands the parsing on to System.Text.Json. An object comes back as
// Dictionary<string, object>, a list as List<object>, and invalid text as null.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            try
            {
                using (JsonDocument d = JsonDocument.Parse(json)) return Valor(d.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Valor(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Valor(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Valor).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
