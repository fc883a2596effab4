/*
 * Names item kinds; None is 0, the default, Equipment 1.
 */
namespace XiaWorld
{
    public enum g_emItemKind
    {
        None,
        Equipment
    }
}
