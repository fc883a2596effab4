// Stand-in for the Unity engine: namespaces the scripts import but take nothing from. A namespace
// with no type in it is not written to the assembly, so each holds one internal marker.
namespace UnityEngine.Rendering
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Events
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}
