// Stand-in for EasyTouch (HedgehogTeam.EasyTouch, touch input): imported by the scripts, nothing
// of it is used.
namespace HedgehogTeam.EasyTouch
{
}
