/*
 * Names three global event types, OpenFog (0) through ModeQuit (2).
 */
namespace XiaWorld
{
    public enum g_emGlobleEventType
    {
        OpenFog,
        OpenWnd,
        ModeQuit
    }
}
