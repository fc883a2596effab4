/*
 * Names seven target types, Self (0) through AutoThing (6).
 */
namespace XiaWorld
{
    public enum g_emFightSkillTargetType
    {
        Self,
        Target,
        Thing,
        Point,
        Area,
        AllNpc,
        AutoThing
    }
}
