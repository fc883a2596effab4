namespace XiaWorld
{
    public enum g_emThingType
    {
        // 0 is a map point, no Thing.
        None = 0,
        Npc,
        Item,
        Building,
        Plant,
        Space
    }
}
