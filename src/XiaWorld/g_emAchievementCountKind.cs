/*
 * Defines one achievement count kind, YearChange, whose value is 0.
 */
namespace XiaWorld
{
    public enum g_emAchievementCountKind
    {
        YearChange
    }
}
