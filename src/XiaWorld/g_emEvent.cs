/*
 * Lists event kinds from DayChange (0) to IndividualLeave (11); their values follow declaration
 * order.
 */
namespace XiaWorld
{
    public enum g_emEvent
    {
        DayChange,
        UpdateFrame,
        GameSpeedChange,
        ThingUpdate,
        UpdateThingHUD,
        AreaUpdate,
        SpreadChange,
        FightBodyBeHit,
        IndividualEnter,
        IndividualUpdate,
        IndividualApply,
        IndividualLeave
    }
}
