// Stand-in for Unity's UnityEngine.GUIUtility (engine host, not rebuilt): only the clipboard text.
namespace UnityEngine
{
    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
