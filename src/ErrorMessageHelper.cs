/*
 * Pulls a readable message out of an error body shaped like {"error":{"code":...,"message":...}},
 * and falls back to the raw text when that shape is not there.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CommonAPI
{


    public class GraphErrorResponse
    {
        public GraphErrorDetail Error { get; set; }
    }

    public class GraphErrorDetail
    {
        public string Code { get; set; }

        public string Message { get; set; }
    }

    public static class JsonConvertor
    {
        /// <summary>
        /// Typed deserialization runs first. Only if it throws is the body parsed loosely, and the
        /// raw body is returned if that also fails. Valid JSON without error.message gives "Unknown
        /// error", while non-JSON text such as "Bad Gateway" comes back unchanged.
        /// </summary>
        public static string GetErrorMessage(string json)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(json))
                    return "Empty error response";

                var result = JsonConvert.DeserializeObject<GraphErrorResponse>(json);
                return result?.Error?.Message ?? "Unknown error";
            }
            catch
            {
                try
                {
                    var jObj = JObject.Parse(json);
                    return jObj["error"]?["message"]?.ToString() ?? json;
                }
                catch
                {
                    return json;
                }
            }
        }

    }
}
