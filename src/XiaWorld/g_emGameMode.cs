/*
 * Names four game modes; Normal is 0 and the default value.
 */
namespace XiaWorld
{
    public enum g_emGameMode
    {
        Normal,
        HardCore,
        Build,
        Challenge
    }
}
