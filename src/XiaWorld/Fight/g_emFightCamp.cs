/*
 * The fight camps. FightBody treats Player and Friend as one side against Enemy, and None as
 * outside any fight.
 */
namespace XiaWorld.Fight
{
    public enum g_emFightCamp
    {
        None,
        Player,
        Friend,
        Enemy
    }
}
