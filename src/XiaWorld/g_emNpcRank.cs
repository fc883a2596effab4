/*
 * Names four NPC ranks, Normal (0) through Disciple (3).
 */
namespace XiaWorld
{
    public enum g_emNpcRank
    {
        Normal,
        Worker,
        Joiner,
        Disciple
    }
}
