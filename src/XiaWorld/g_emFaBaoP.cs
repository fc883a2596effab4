/*
 * Lists FaBao properties from AttackPower (0) to MoveSpeed (10), numbered in declaration order.
 */
namespace XiaWorld
{
    public enum g_emFaBaoP
    {
        AttackPower,
        LingRecover,
        MaxLing,
        FlySpeed,
        RotSpeed,
        KnockBackResistance,
        KnockBackAddition,
        TailLenght,
        Scale,
        AttackRate,
        MoveSpeed
    }
}
