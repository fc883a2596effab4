namespace XiaWorld
{
    public enum g_emNpcHealthState
    {
        Normal,
        Demon,
        // downed: too hurt to act
        Dying
    }
}
