/*
 * Names two skill types: Manual is 0, Medicine 1.
 */
namespace XiaWorld
{
    public enum g_emNpcSkillType
    {
        Manual,
        Medicine
    }
}
