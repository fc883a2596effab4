/*
 * Names four map mouse events, OnMapClick (0) through OnMapDragEnd (3).
 */
namespace XiaWorld
{
    public enum g_emMouseOnMap
    {
        OnMapClick,
        OnMapDragBegin,
        OnMapDraging,
        OnMapDragEnd
    }
}
