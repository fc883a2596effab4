/*
 * Names four biome placement kinds, valued 0 to 3 in order.
 */
namespace XiaWorld
{
    public enum g_emBiomePlaceType
    {
        Random,
        Cluster,
        Replace,
        RandomReplace
    }
}
