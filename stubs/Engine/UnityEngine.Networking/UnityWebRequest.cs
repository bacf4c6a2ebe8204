// Stand-in for Unity's UnityEngine.Networking namespace (engine host, not rebuilt): scripts import it but send through WWW; kept as the namespace's anchor.
namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}
