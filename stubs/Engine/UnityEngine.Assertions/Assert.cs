// Stand-in for Unity's UnityEngine.Assertions namespace (engine host, not rebuilt): scripts import it but call none of it.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
