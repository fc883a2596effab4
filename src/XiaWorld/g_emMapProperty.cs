/*
 * Names eight map properties, TempAddV (0) through TuAddP (7).
 */
namespace XiaWorld
{
    public enum g_emMapProperty
    {
        TempAddV,
        LingAddtionAddV,
        FertilityAddP,
        JinAddP,
        MuAddP,
        ShuiAddP,
        HuoAddP,
        TuAddP
    }
}
