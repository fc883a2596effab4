/*
 * Names two terrain types: Ground is 0 and default, Water 1.
 */
namespace XiaWorld
{
    public enum g_emTerrainType
    {
        Ground,
        Water
    }
}
