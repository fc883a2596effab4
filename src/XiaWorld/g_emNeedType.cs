/*
 * Names five need types, Food (0) through MindState (4).
 */
namespace XiaWorld
{
    public enum g_emNeedType
    {
        Food,
        Water,
        Rest,
        Practice,
        MindState
    }
}
