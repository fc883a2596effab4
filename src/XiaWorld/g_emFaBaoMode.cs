/*
 * Declares one FaBao mode, Practice, which is also the default 0.
 */
namespace XiaWorld
{
    public enum g_emFaBaoMode
    {
        Practice
    }
}
