/*
 * Names three school data entries, NumDisciple (0) through WaitReceive (2).
 */
namespace XiaWorld
{
    public enum g_emSchoolData
    {
        NumDisciple,
        WaitAccept,
        WaitReceive
    }
}
