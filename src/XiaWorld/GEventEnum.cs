/*
 * Two named game events, held as enum values.
 */
namespace XiaWorld
{
    public enum GEventEnum
    {
        JY_CP2_1000,
        GF_EVT_QINGGANG1
    }
}
