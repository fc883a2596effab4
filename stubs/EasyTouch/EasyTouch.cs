// Stand-in for EasyTouch (HedgehogTeam.EasyTouch, touch input): imported by the scripts, nothing
// of it is used. A namespace with no type in it is not written to the assembly, so it holds one
// internal marker.
namespace HedgehogTeam.EasyTouch
{
    internal static class NamespaceMarker
    {
    }
}
