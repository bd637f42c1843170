// Stand-in for the game engine (UnityEngine.SocialPlatforms): only imported by the code; this placeholder makes the namespace exist
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}
