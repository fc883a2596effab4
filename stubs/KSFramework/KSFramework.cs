// Stand-in for KSFramework (a Unity game framework): imported by the scripts, nothing of it is
// used.
namespace KSFramework
{
}
