// Stand-in for Unity's UnityEngine.ScriptableObject (engine host, not rebuilt): a data asset base; CreateInstance makes a blank one.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(System.Type type) { return (ScriptableObject)System.Activator.CreateInstance(type, true); }
    }
}
