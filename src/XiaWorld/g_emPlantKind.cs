/*
 * Names four plant kinds, HighPlant (0) through Object (3).
 */
namespace XiaWorld
{
    public enum g_emPlantKind
    {
        HighPlant,
        LowPlant,
        Mine,
        Object
    }
}
