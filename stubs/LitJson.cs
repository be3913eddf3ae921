// Stand-in for LitJson: JsonMapper hands its work to System.Text.Json, public fields included.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson
{
    /// <summary>A JSON value.</summary>
    public class JsonData
    {
        /// <summary>
        /// Only holds a node here, while LitJson's JsonData also has indexers and acts as a list
        /// and a dictionary.
        /// </summary>
        public JsonNode Value;
    }

    public static class JsonMapper
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T ToObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
