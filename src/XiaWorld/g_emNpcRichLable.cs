namespace XiaWorld
{
    public enum g_emNpcRichLable
    {
        // Levels 0 to 4 are drawn as ints by Map and World; 4 is the richest.
        Normal = 0,
        Richest = 4
    }
}
