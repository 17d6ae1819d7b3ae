using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SpinFire.IO.Utilities
{
    public static class JSONUtilities
    {
        /// <summary>
        /// True for text that parses as a JSON object or array.
        /// </summary>
        public static bool IsValidJSON(string text)
        {
            var trimmed = text?.Trim();
            if (string.IsNullOrEmpty(trimmed) ||
                !(trimmed.StartsWith("{") && trimmed.EndsWith("}") || trimmed.StartsWith("[") && trimmed.EndsWith("]")))
                return false;
            try
            {
                JToken.Parse(trimmed);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }
    }
}
