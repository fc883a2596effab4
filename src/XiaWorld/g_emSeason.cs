/*
 * Names the four seasons in order, Spring (0) through Winter (3).
 */
namespace XiaWorld
{
    public enum g_emSeason
    {
        Spring,
        Summer,
        Autumn,
        Winter
    }
}
