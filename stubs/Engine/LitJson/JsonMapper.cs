// Stand-in for LitJson (plug-in, not rebuilt): JsonMapper on Newtonsoft.Json.
using Newtonsoft.Json;

namespace LitJson
{
    public class JsonMapper
    {
        /// <summary>
        /// Newtonsoft matches member names without regard to case, unlike LitJson, which needs
        /// exact names.
        /// </summary>
        public static T ToObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
