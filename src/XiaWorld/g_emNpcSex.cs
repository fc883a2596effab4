/*
 * Names two sexes; Male is 0, so it is also the default.
 */
namespace XiaWorld
{
    public enum g_emNpcSex
    {
        Male,
        Female
    }
}
