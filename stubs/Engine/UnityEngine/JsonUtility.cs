// Stand-in for Unity's UnityEngine.JsonUtility (engine host, not rebuilt): reads JSON with Newtonsoft.Json.
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }
}
