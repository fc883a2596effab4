// Stand-in for KSFramework (a Unity game framework): imported by the scripts, nothing of it is
// used. A namespace with no type in it is not written to the assembly, so it holds one internal
// marker.
namespace KSFramework
{
    internal static class NamespaceMarker
    {
    }
}
