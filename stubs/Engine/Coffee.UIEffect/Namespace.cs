// Stand-in for the Coffee.UIEffect namespace (plug-in, not rebuilt): the scripts only name it in `using`; this internal type makes the namespace exist.
namespace Coffee.UIEffect
{
    internal static class NamespaceMarker { }
}
