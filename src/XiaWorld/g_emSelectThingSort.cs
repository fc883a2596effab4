/*
 * Names six selection sorts, Npc (0) through OnlyArea (5).
 */
namespace XiaWorld
{
    public enum g_emSelectThingSort
    {
        Npc,
        Building,
        Item,
        Plant,
        Area,
        OnlyArea
    }
}
