/*
 * Names the two target teams: Enemy is 0 and default, Friendly 1.
 */
namespace XiaWorld
{
    public enum g_emFightSkillTargetTeam
    {
        Enemy,
        Friendly
    }
}
