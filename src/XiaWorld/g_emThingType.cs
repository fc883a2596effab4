namespace XiaWorld
{
    public enum g_emThingType
    {
        // 0 is a map point, no Thing (UILogicMode_IndividualCommand.cs:350).
        None = 0,
        Npc,
        Item,
        Building,
        Plant,
        Space
    }
}
