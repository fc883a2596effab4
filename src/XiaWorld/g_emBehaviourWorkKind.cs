/*
 * Lists work kinds from None (0) through Smithing (11), numbered in declaration order.
 */
namespace XiaWorld
{
    public enum g_emBehaviourWorkKind
    {
        None,
        Build,
        Mine,
        Plant,
        Cutoff,
        Hunting,
        Carry,
        Handwork,
        Treat,
        OutFire,
        Clean,
        Smithing
    }
}
