// Stand-in for the UnityEngine.SocialPlatforms and UnityEngine.Assertions namespaces (Unity engine): the code imports them and uses nothing from them.
namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Assertions
{
    internal static class NamespaceMarker
    {
    }
}
