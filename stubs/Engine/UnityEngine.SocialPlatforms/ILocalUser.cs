// Stand-in for Unity's UnityEngine.SocialPlatforms namespace (engine host, not rebuilt): scripts import it but call none of it.
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}
