// Stand-in for XLua (the Lua scripting bridge): imported by the scripts, nothing of it is used.
namespace XLua
{
}
