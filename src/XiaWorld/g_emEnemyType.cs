/*
 * Names enemy types; None is 0, the default, and Attacker 1.
 */
namespace XiaWorld
{
    public enum g_emEnemyType
    {
        None,
        Attacker
    }
}
