namespace XiaWorld
{
    public enum g_emNpcBasePropertyType
    {
        // 0 to 4 in the order of the chart axes in Wnd_PaintPage and of the fb array in Map.AddWalker.
        Perception = 0,
        Physique = 1,
        Charisma = 2,
        Intelligence = 3,
        Luck = 4
    }
}
