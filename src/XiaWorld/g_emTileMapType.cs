/*
 * Names two tile map types: Ling is 0, PathObs 1.
 */
namespace XiaWorld
{
    public enum g_emTileMapType
    {
        Ling,
        PathObs
    }
}
