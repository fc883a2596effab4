/*
 * Names five fight skill kinds, Damage (0) through Sheild (4).
 */
namespace XiaWorld
{
    public enum g_emFightSkillKind
    {
        Damage,
        Health,
        Fabao,
        Skill,
        Sheild
    }
}
