/*
 * Enumerates four named point kinds with values 0 to 3 in declaration order.
 */
namespace XiaWorld
{
    public enum BuryingPointType
    {
        NewSave,
        CharmFu,
        GodHit,
        KillVIP
    }
}
