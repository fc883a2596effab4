/*
 * Names four path end modes, OnPos (0) through AroundTouchOnly (3).
 */
namespace XiaWorld
{
    public enum g_emPathEndMode
    {
        OnPos,
        Touch,
        TouchOnly,
        AroundTouchOnly
    }
}
