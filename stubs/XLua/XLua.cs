// Stand-in for XLua (the Lua scripting bridge): imported by the scripts, nothing of it is used.
// A namespace with no type in it is not written to the assembly, so it holds one internal marker.
namespace XLua
{
    internal static class NamespaceMarker
    {
    }
}
