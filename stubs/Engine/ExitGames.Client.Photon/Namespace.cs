// Stand-in for the ExitGames.Client.Photon namespace (Photon, not rebuilt): the scripts only name it in `using`; this internal type makes the namespace exist.
namespace ExitGames.Client.Photon
{
    internal static class NamespaceMarker { }
}
