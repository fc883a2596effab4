/*
 * Names five harvest tags, Harvest (0) through Cut (4).
 */
namespace XiaWorld
{
    public enum g_emHarvestTag
    {
        Harvest,
        SquatCollection,
        StandCollection,
        Dig,
        Cut
    }
}
