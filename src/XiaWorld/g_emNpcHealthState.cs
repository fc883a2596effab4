namespace XiaWorld
{
    public enum g_emNpcHealthState
    {
        Normal,
        Demon
    }
}
