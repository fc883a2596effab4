/*
 * Declares one spread kind, Fire, which is also the default 0.
 */
namespace XiaWorld
{
    public enum g_emSpreadKind
    {
        Fire
    }
}
